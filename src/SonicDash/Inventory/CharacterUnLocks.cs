/*
 * Which characters the player owns, kept in the player state, and buying them: each character
 * is the Vendor product "Character" + its name, paid in game currency.
 */
using SonicDash.Constants;
using SonicDash.UI;

namespace SonicDash.Inventory
{
    public class CharacterUnLocks : MonoSingleton<CharacterUnLocks>
    {
        private const string ProductPrefix = "Character";

        public bool GetIsUnlocked(CharacterDefines.Type character)
        {
            return PlayerState.Instance != null && (PlayerState.Instance.CharacterUnlocks & (1 << CharacterDefines.GetCharacterID(character))) != 0;
        }

        /// <summary>
        /// Unlocks through the writer, or in a transaction of its own when the writer is null.
        /// </summary>
        public void UnLock(CharacterDefines.Type character, PlayerStateWriter writer)
        {
            if (writer == null)
            {
                using (PlayerStateWriter ownWriter = new PlayerStateWriter("Unlock " + character))
                {
                    UnLock(character, ownWriter);
                }
                return;
            }
            if (GetIsUnlocked(character))
            {
                return;
            }
            writer.PlayerState.SetCharacterUnlocked(character, true);
            MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.CharactersUnlocked, 1);
            HLEventDispatch.GenerateEvent("OnUnlockCharacter", writer);
        }

        public void Lock(CharacterDefines.Type character)
        {
            using (PlayerStateWriter writer = new PlayerStateWriter("Lock " + character))
            {
                writer.PlayerState.SetCharacterUnlocked(character, false);
            }
        }

        // Back to the new-profile state: only Sonic is owned.
        public void ResetCharacterUnlocks(PlayerStateWriter writer)
        {
            writer.PlayerState.SetCharacterUnlocks(1 << CharacterDefines.GetCharacterID(CharacterDefines.Type.Sonic));
        }

        public int GetCharacterCost(CharacterDefines.Type character)
        {
            int cost;
            VendorProduct.ProductCost.Type costType;
            MonoSingleton<Vendor>.Instance.GetProduct(ProductPrefix + character).CalculateCost(0, out cost, out costType);
            return cost;
        }

        public void PurchaseCharacter(CharacterDefines.Type character, bool showConfirmation = true)
        {
            MonoSingleton<Vendor>.Instance.AttemptPurchase(ProductPrefix + character, 0, true, (success, writer, context) =>
            {
                if (success && showConfirmation)
                {
                    DialogSystem.Instance.EnqueuePage(DialogPageIdentifier.purchase_confirmed);
                }
                return true;
            });
        }
    }
}
