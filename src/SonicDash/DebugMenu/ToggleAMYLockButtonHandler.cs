/*
 * Lets a debug button flip whether Amy is unlocked in the CharacterUnLocks singleton and keeps the
 * button's label in step. Awake hooks Toggle to the button's click and sets the starting label;
 * each click locks or unlocks, then reads the unlock state back to relabel.
 */
namespace SonicDash.DebugMenu {
    using SonicDash.Constants;
    using SonicDash.Inventory;
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(Button))]
    public class ToggleAMYLockButtonHandler : MonoBehaviour {
        private const CharacterDefines.Type charType = CharacterDefines.Type.Amy;

        [DefaultPropertyValue("UNLOCK AMY")]
        public string ButtonText { get; set; }

        public void Toggle() {
            // The label is rebuilt from the stored unlock state after the change, not from the
            // branch taken here.
            if (MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Amy))
                MonoSingleton<CharacterUnLocks>.Instance.Lock(CharacterDefines.Type.Amy);
            else
                MonoSingleton<CharacterUnLocks>.Instance.UnLock(CharacterDefines.Type.Amy, null);

            UpdateButtonText();
        }

        protected virtual void Awake() {
            GetComponent<Button>().onClick.AddListener(Toggle);
            UpdateButtonText();
        }

        private void UpdateButtonText() {
            // The singleton is tested first, so if it does not exist yet the label falls back to
            // UNLOCK AMY and GetIsUnlocked is not called.
            ButtonText = (MonoSingleton<CharacterUnLocks>.Instance &&
                MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Amy))
                         ? "LOCK AMY"
                         : "UNLOCK AMY";
        }
    }
}
