/*
 * Debug button that locks or unlocks Knuckles through the CharacterUnLocks singleton, then
 * relabels both itself and the matching purchase toggle. Awake relabels only itself; every click
 * goes through UpdateButtonText, which also finds the purchase button in the scene so its label
 * follows the new unlock state.
 */
namespace SonicDash.DebugMenu {
    using System;
    using SonicDash.Constants;
    using SonicDash.Inventory;
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(Button))]
    public class ToggleKNUCKLESLockButtonHandler : MonoBehaviour {
        private const CharacterDefines.Type charType = CharacterDefines.Type.Knuckles;

        [DefaultPropertyValue("UNLOCK KNUCKLES - for FREE!!!")]
        public string ButtonText { get; set; }

        public void Toggle() {
            if (MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Knuckles))
                MonoSingleton<CharacterUnLocks>.Instance.Lock(CharacterDefines.Type.Knuckles);
            else
                MonoSingleton<CharacterUnLocks>.Instance.UnLock(CharacterDefines.Type.Knuckles, null);

            UpdateButtonText();
        }

        protected virtual void Awake() {
            GetComponent<Button>().onClick.AddListener(Toggle);
            RedoButtonText();
        }

        public void RedoButtonText() {
            // Without the singleton the label falls back to the unlock text instead of calling
            // GetIsUnlocked.
            ButtonText = (MonoSingleton<CharacterUnLocks>.Instance &&
                MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Knuckles))
                         ? "LOCK KNUCKLES"
                         : "UNLOCK KNUCKLES - for FREE!!!";
        }

        public void UpdateButtonText() {
            RedoButtonText();
            // The scene must hold an active ToggleKNUCKLESPurchaseButtonHandler, because its
            // RedoButtonText is called directly on the search result on every click.
            ToggleKNUCKLESPurchaseButtonHandler purchaseSwitches =
                FindObjectOfType<ToggleKNUCKLESPurchaseButtonHandler>();
            purchaseSwitches.RedoButtonText();
        }
    }
}
