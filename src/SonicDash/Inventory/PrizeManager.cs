/*
 * Gives prizes (rewards of missions, distances, events and the inbox) by product id through the
 * Vendor, and tells the UI how a prize looks: its picture by kind of product and its text.
 */
using Lorsalio.Localisation;
using SonicDash.Constants;
using UnityEngine;

namespace SonicDash.Inventory
{
    public class PrizeManager : MonoSingleton<PrizeManager>
    {
        // Pictures by VendorProduct.ProductCategory.
        [SerializeField]
        private UnityEngine.Sprite[] m_categoryImages = new UnityEngine.Sprite[0];

        public void AwardPrize(string productId, int quantity, bool popup, PlayerStateWriter writer)
        {
            Vendor.RewardContext context = new Vendor.RewardContext(productId);
            context.Quantity = quantity;
            MonoSingleton<Vendor>.Instance.RewardContent(context, writer, null, popup ? "PrizePopup" : "Prize");
        }

        public UnityEngine.Sprite ProductIdToPrizeImage(string productId)
        {
            VendorProduct product = MonoSingleton<Vendor>.Instance.GetProduct(productId);
            int category = product != null ? (int)product.Category : 0;
            return category < m_categoryImages.Length ? m_categoryImages[category] : null;
        }

        public string ProductIdToPrizeText(string productId)
        {
            VendorProduct product = MonoSingleton<Vendor>.Instance.GetProduct(productId);
            if (product == null)
            {
                return string.Empty;
            }
            if (product.Category == VendorProduct.ProductCategory.Character && HLLanguage.Strings != null)
            {
                CharacterDefines.Type character = (CharacterDefines.Type)System.Enum.Parse(typeof(CharacterDefines.Type), product.ContentId);
                return HLLanguage.Strings.GetString(CharacterDefines.GetLocalisedName(character));
            }
            return product.Quantity.ToString("N0");
        }
    }
}
