/*
 * Debug label that shows whether Knuckles is owned or still to be bought. The lock toggle for Knuckles
 * relabels it after each click; it labels itself on Awake.
 */
namespace SonicDash.DebugMenu {
    using SonicDash.Constants;
    using SonicDash.Inventory;
    using UnityEngine;


    public class ToggleKNUCKLESPurchaseButtonHandler : MonoBehaviour {
        [DefaultPropertyValue("PURCHASE KNUCKLES")]
        public string ButtonText { get; set; }

        protected virtual void Awake() {
            RedoButtonText();
        }

        public void RedoButtonText() {
            ButtonText = (MonoSingleton<CharacterUnLocks>.Instance &&
                MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(CharacterDefines.Type.Knuckles))
                         ? "KNUCKLES PURCHASED"
                         : "PURCHASE KNUCKLES";
        }
    }
}
