/*
 * Debug button whose click and Awake both lead to RedoButtonText; that method has an empty body,
 * so ButtonText keeps whatever value it already holds.
 */
namespace SonicDash.DebugMenu {
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(Button))]
    public class ToggleHUDInvisibleHandler : MonoBehaviour {
        [DefaultPropertyValue("HUD Invisible: OFF")]
        public string ButtonText { get; set; }

        public void Toggle() {
            UpdateButtonText();
        }

        protected virtual void Awake() {
            GetComponent<Button>().onClick.AddListener(Toggle);
            RedoButtonText();
        }

        public void RedoButtonText() {
        }

        public void UpdateButtonText() {
            RedoButtonText();
        }
    }
}
