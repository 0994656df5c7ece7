/*
 * Lets a debug button lock or unlock Sticks in the CharacterUnLocks singleton and shows the action
 * the next click will take. Awake wires Toggle to the button's click and sets the first label;
 * every click changes the unlock state and then relabels from what the singleton reports.
 */
namespace SonicDash.DebugMenu {
    using SonicDash.Constants;
    using SonicDash.Inventory;
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(Button))]
    public class ToggleSTICKSLockButtonHandler : MonoBehaviour {
        private const CharacterDefines.Type charType = CharacterDefines.Type.Sticks;

        [DefaultPropertyValue("UNLOCK STICKS")]
        public string ButtonText { get; set; }

        public void Toggle() {
            // Each click inverts the current state, so two clicks leave Sticks as before.
            if (MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Sticks))
                MonoSingleton<CharacterUnLocks>.Instance.Lock(CharacterDefines.Type.Sticks);
            else
                MonoSingleton<CharacterUnLocks>.Instance.UnLock(CharacterDefines.Type.Sticks, null);

            UpdateButtonText();
        }

        protected virtual void Awake() {
            GetComponent<Button>().onClick.AddListener(Toggle);
            UpdateButtonText();
        }

        private void UpdateButtonText() {
            // If the singleton is missing, the check stops before GetIsUnlocked and the label
            // reads UNLOCK STICKS.
            ButtonText = (MonoSingleton<CharacterUnLocks>.Instance &&
                MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Sticks))
                         ? "LOCK STICKS"
                         : "UNLOCK STICKS";
        }
    }
}
