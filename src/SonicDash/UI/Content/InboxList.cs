/*
 * The inbox page's list: as the page comes up it shows one row per waiting item (title,
 * description and prize icons), or the empty label, and the player's level and multiplier on the
 * level-up panel. Collecting gives every item's prize, empties the list and ends the first-prize tutorial.
 */
using System.Collections.Generic;
using Lorsalio.Localisation;
using SonicDash.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    public class InboxList : MonoBehaviour
    {
        [SerializeField]
        private Transform m_list;

        [SerializeField]
        private GameObject m_itemPrefab;

        [SerializeField]
        private GameObject m_emptyLabel;

        [SerializeField]
        private InboxLevelUp m_levelUp;

        private void OnEnable()
        {
            Refresh();
        }

        public void Refresh()
        {
            foreach (Transform row in m_list)
            {
                Destroy(row.gameObject);
            }
            List<InboxManager.InboxItem> items = MonoSingleton<InboxManager>.Instance.Items;
            foreach (InboxManager.InboxItem item in items)
            {
                GameObject row = Instantiate(m_itemPrefab, m_list);
                row.name = "Item" + item.Id;
                row.transform.Find("Title").GetComponent<Text>().text = HLLanguage.Strings.GetString(item.Title);
                row.transform.Find("Description").GetComponent<Text>().text = item.DescriptionString;

                PrizeManager prizes = MonoSingleton<PrizeManager>.Instance;
                VendorProduct product = MonoSingleton<Vendor>.Instance.GetProduct(item.ProductID);
                VendorProduct.ProductCategory category = product != null ? product.Category : VendorProduct.ProductCategory.None;
                InboxPrizeIcon icon = row.GetComponent<InboxPrizeIcon>();
                icon.PrizeType = category;
                icon.PrizeText = product == null || category == VendorProduct.ProductCategory.Character ?
                    prizes.ProductIdToPrizeText(item.ProductID) : (product.Quantity * item.Quantity).ToString("N0");
                icon.CustomSprite = prizes.ProductIdToPrizeImage(item.ProductID);
                icon.Refresh();
                row.GetComponent<PrizeIconController>().RefreshImageWithType(category);
                row.SetActive(true);
            }
            m_emptyLabel.SetActive(items.Count == 0);

            m_levelUp.LevelString = (PlayerState.Instance.GetXPLevel + 1).ToString();
            m_levelUp.GlobalMultiplierString = MonoSingleton<XPProgressManager>.Instance.GlobalMultiplierAsPercentageString();
        }

        public void CollectAll()
        {
            MonoSingleton<InboxManager>.Instance.ClaimAllItems();
            // The first prize collected, its tutorial phase is done.
            FTUE.FTUEManager.Instance.CompletePhase(FTUE.FTUEManager.Phase.FTUE_Inbox_First_Prize);
            Refresh();
        }
    }
}
