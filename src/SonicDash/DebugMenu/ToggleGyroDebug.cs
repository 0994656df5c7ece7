/*
 * Debug button that switches gyroscope input on and off and labels itself from Unity's current
 * gyro state.
 */
namespace SonicDash.DebugMenu {
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(Button))]
    public class ToggleGyroDebug : MonoBehaviour {
        [DefaultPropertyValue("Gyro: Enabled")]
        public string ButtonText { get; set; }

        public void Toggle() {
            // On devices without a gyroscope the click changes nothing, but the label is still
            // refreshed from Input.gyro.enabled.
            if (SystemInfo.supportsGyroscope)
                Input.gyro.enabled = !Input.gyro.enabled;

            UpdateButtonText();
        }

        protected virtual void Awake() {
            GetComponent<Button>().onClick.AddListener(Toggle);
            UpdateButtonText();
        }

        public void UpdateButtonText() {
            ButtonText = "Gyro: " + (Input.gyro.enabled ? "Enabled" : "Disabled");
        }
    }
}
