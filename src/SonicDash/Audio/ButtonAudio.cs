/*
 * Plays a shared UI sound from CommonAudio, chosen by the serialized audio type, whenever the
 * required Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.Audio
{
    //! Play click sound when button is pressed
    [RequireComponent(typeof(Button))]
    public class ButtonAudio : MonoBehaviour
    {
        [SerializeField]
        private CommonAudio.AudioType m_audioType;

        private Button m_button;

        #region Unity Callbacks
        protected void Awake()
        {
            m_button = GetComponent<Button>();
        }

        /// <summary>
        /// The listener is added on enable and removed on disable, so it is registered once at most
        /// while the button is active.
        /// </summary>
        protected void OnEnable()
        {
            m_button.onClick.AddListener(PlayAudio);
        }

        protected void OnDisable()
        {
            m_button.onClick.RemoveListener(PlayAudio);
        }

        #endregion

        private void PlayAudio()
        {
            MonoSingleton<CommonAudio>.Instance.PlayClip(m_audioType);
        }
    }
}
