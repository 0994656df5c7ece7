/*
 * Keeps a skybox model centred horizontally on the main camera and turns it every frame from the
 * runner's speed and the bend shader's offsets. It also applies world reset transforms to itself
 * so it stays aligned when the world is moved back to the origin. LateUpdate does nothing until a
 * Team with a current character and a CameraController exist.
 */
using UnityEngine;
using SonicDash.Cameras;
using SonicDash.Player;
using SonicDash.Utils;

namespace SonicDash.Skybox
{
    public class SkyboxController : MonoBehaviour
    {
        #region public vars

        [SerializeField]
        public Material m_lowSkyboxMaterial;

        #endregion

        #region private serialized vars

        [SerializeField]
        GameObject m_verticalRotator;
        [SerializeField]
        GameObject m_model;
        [SerializeField]
        float m_horizontalRotationSpeed = 0.1f;
        [SerializeField]
        float m_verticalRotationStrength = 1f;
        [SerializeField]
        float m_heightBasedRotationStrength = 0.15f;

        #endregion



        #region monobhaviour methods 

        void Awake()
        {
            HLEventDispatch.RegisterInterest("ResetToOrigin", this);
        }

        void OnDestroy()
        {
            HLEventDispatch.UnregisterAllInterests(this);
        }

        #endregion










        /// <summary>
        /// Left-multiplies the reset matrix onto the current world matrix and decomposes it; only
        /// position and rotation are taken from the result.
        /// </summary>
        void Event_ResetToOrigin(Matrix4x4 resetTransform)
        {
            var finalTransformation = resetTransform * transform.localToWorldMatrix;
            transform.position = Vector3Extensions.ExtractTranslationFromMatrix(ref finalTransformation);
            transform.rotation = QuaternionExtensions.ExtractRotationFromMatrix(ref finalTransformation);
        }



        void LateUpdate()
        {
            if (MonoSingleton<Team>.Instance == null || MonoSingleton<Team>.Instance.CurrentCharacter == null)
                return;

            if (CameraController.Instance == null)
                return;

            var camTransform = CameraController.Instance.MainCamera.transform;

            // Only X and Z follow the camera; the rotator keeps its own height.
            m_verticalRotator.transform.position = new Vector3(camTransform.position.x, m_verticalRotator.transform.position.y, camTransform.position.z);

            var rotation = m_model.transform.localRotation.eulerAngles;

            var calcRotationSpeed = m_horizontalRotationSpeed * MonoSingleton<Team>.Instance.CurrentCharacter.MainTrackMovementController.SpeedMultiplier;

            // X and Z are negated so adding them to the current angles zeroes them, leaving only
            // yaw changed; for example 0.1 × multiplier 2 × deltaTime 0.02 × -(offset 5) gives
            // -0.02 degrees this frame.
            var newRot = new Vector3(-rotation.x, calcRotationSpeed * Time.deltaTime * -GlobalBendShader.Instance.HorizontalOffset, -rotation.z);

            rotation = rotation + newRot;

            m_model.transform.localRotation = Quaternion.Euler(rotation);
            // Pitch is strength × (vertical offset + 10) + height strength × camera Y, so with
            // defaults, offset 0 and camera Y 20 it is 10 + 3 = 13 degrees, with yaw and roll
            // fixed at zero in world space.
            m_verticalRotator.transform.rotation = Quaternion.Euler(
                m_verticalRotationStrength * (GlobalBendShader.Instance.VerticalOffset + 10) + m_heightBasedRotationStrength * camTransform.position.y, 0, 0);
        }
    }
}
