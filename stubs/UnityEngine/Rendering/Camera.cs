/*
 * Engine stand-in: a camera as a plain state holder. Nothing is drawn; WorldToScreenPoint is the
 * plain perspective maths on the screen size.
 */
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60.0f;
        public float farClipPlane { get; set; } = 1000.0f;
        public int cullingMask { get; set; } = -1;
        public float[] layerCullDistances { get; set; } = new float[32];
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0.0f);

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float aspect = (float)Screen.width / Screen.height;
            float x = Screen.width * 0.5f * (1.0f + local.x / (halfHeight * aspect));
            float y = Screen.height * 0.5f * (1.0f + local.y / halfHeight);
            return new Vector3(x, y, local.z);
        }
    }
}
