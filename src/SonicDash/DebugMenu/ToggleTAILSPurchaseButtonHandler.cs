/*
 * Debug label that shows whether Tails is owned or still to be bought. The lock toggle for Tails
 * relabels it after each click; it labels itself on Awake.
 */
namespace SonicDash.DebugMenu {
    using SonicDash.Constants;
    using SonicDash.Inventory;
    using UnityEngine;


    public class ToggleTAILSPurchaseButtonHandler : MonoBehaviour {
        [DefaultPropertyValue("PURCHASE TAILS")]
        public string ButtonText { get; set; }

        protected virtual void Awake() {
            RedoButtonText();
        }

        public void RedoButtonText() {
            ButtonText = (MonoSingleton<CharacterUnLocks>.Instance &&
                MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Tails))
                         ? "TAILS PURCHASED"
                         : "PURCHASE TAILS";
        }
    }
}
