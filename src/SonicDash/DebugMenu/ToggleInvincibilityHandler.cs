/*
 * Debug button that flips the m_debugInvincible flag in the character parameters of the
 * CharacterDefaultParameters singleton and shows it as ON or OFF. The flag lives in the singleton,
 * so the label is always read back from there rather than tracked locally.
 */
namespace SonicDash.DebugMenu {
    using SonicDash.Player;
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(Button))]
    public class ToggleInvincibilityHandler : MonoBehaviour {
        [DefaultPropertyValue("Invincibility: OFF")]
        public string ButtonText { get; set; }

        public void Toggle() {
            // Reads and writes the same field, so two clicks restore the original value.
            MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible =
                !MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible;
            UpdateButtonText();
        }

        protected virtual void Awake() {
            GetComponent<Button>().onClick.AddListener(Toggle);
            RedoButtonText();
        }

        /// <summary>
        /// Runs from Awake and after every toggle, so the label also shows a value set elsewhere
        /// before this button woke.
        /// </summary>
        public void RedoButtonText() {
            if (MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible)
                ButtonText = "Invincibility: ON";
            else
                ButtonText = "Invincibility: OFF";
        }

        public void UpdateButtonText() {
            RedoButtonText();
        }
    }
}
