/*
 * Lets a debug button lock or unlock Sonic in the CharacterUnLocks singleton and shows the action
 * the next click will take. Awake wires Toggle to the button's click and sets the first label;
 * every click changes the unlock state and then relabels from what the singleton reports.
 */
namespace SonicDash.DebugMenu {
    using SonicDash.Constants;
    using SonicDash.Inventory;
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(Button))]
    public class ToggleSONICLockButtonHandler : MonoBehaviour {
        private const CharacterDefines.Type charType = CharacterDefines.Type.Sonic;

        [DefaultPropertyValue("UNLOCK SONIC")]
        public string ButtonText { get; set; }

        public void Toggle() {
            // Each click inverts the current state, so two clicks leave Sonic as he was.
            if (MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Sonic))
                MonoSingleton<CharacterUnLocks>.Instance.Lock(CharacterDefines.Type.Sonic);
            else
                MonoSingleton<CharacterUnLocks>.Instance.UnLock(CharacterDefines.Type.Sonic, null);

            UpdateButtonText();
        }

        protected virtual void Awake() {
            GetComponent<Button>().onClick.AddListener(Toggle);
            UpdateButtonText();
        }

        private void UpdateButtonText() {
            // If the singleton is missing, the check stops before GetIsUnlocked and the label
            // reads UNLOCK SONIC.
            ButtonText = (MonoSingleton<CharacterUnLocks>.Instance &&
                MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Sonic))
                         ? "LOCK SONIC"
                         : "UNLOCK SONIC";
        }
    }
}
