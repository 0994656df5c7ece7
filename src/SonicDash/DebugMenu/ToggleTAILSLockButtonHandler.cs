/*
 * Debug button that locks or unlocks Tails through the CharacterUnLocks singleton, then relabels
 * both itself and the matching purchase toggle. Awake relabels only itself; each click goes
 * through UpdateButtonText, which also looks up the purchase button in the scene so its label
 * matches the new unlock state.
 */
namespace SonicDash.DebugMenu {
    using System;
    using SonicDash.Constants;
    using SonicDash.Inventory;
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(Button))]
    public class ToggleTAILSLockButtonHandler : MonoBehaviour {
        private const CharacterDefines.Type charType = CharacterDefines.Type.Tails;

        [DefaultPropertyValue("UNLOCK TAILS - for FREE!!!")]
        public string ButtonText { get; set; }

        public void Toggle() {
            if (MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Tails))
                MonoSingleton<CharacterUnLocks>.Instance.Lock(CharacterDefines.Type.Tails);
            else
                MonoSingleton<CharacterUnLocks>.Instance.UnLock(CharacterDefines.Type.Tails, null);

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
                MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Tails))
                         ? "LOCK TAILS"
                         : "UNLOCK TAILS - for FREE!!!";
        }

        public void UpdateButtonText() {
            RedoButtonText();
            // The scene must hold an active ToggleTAILSPurchaseButtonHandler, because its
            // RedoButtonText is called directly on the search result on every click.
            ToggleTAILSPurchaseButtonHandler purchaseSwitches = FindObjectOfType<ToggleTAILSPurchaseButtonHandler>();
            purchaseSwitches.RedoButtonText();
        }
    }
}
