/*
 * The player's inbox: prizes waiting to be collected (mission and distance rewards, league
 * results). Items are kept in the player state; collecting them gives their product.
 */
using System.Collections.Generic;
using Lorsalio.Localisation;
using UnityEngine;

namespace SonicDash.Inventory
{
    public class InboxManager : MonoSingleton<InboxManager>
    {
        [PlayerStateStruct]
        public class InboxItem
        {
            public long Id;
            public LanguageStringIdentifier Title;
            public LanguageStringIdentifier DescriptionId;
            public string Description;
            public string ProductID;
            public int Quantity;
            public int NewRank;

            public string DescriptionString
            {
                get
                {
                    if (Description != null || HLLanguage.Strings == null)
                    {
                        return Description;
                    }
                    return HLLanguage.Strings.GetString(DescriptionId);
                }
            }
        }

        public int NumItems
        {
            get { return PlayerState.Instance != null ? PlayerState.Instance.LocalInboxItems.Count : 0; }
        }

        public InboxItem AddItem(LanguageStringIdentifier title, string description, string productId, int quantity, PlayerStateWriter writer)
        {
            InboxItem item = new InboxItem();
            item.Title = title;
            item.Description = description;
            item.ProductID = productId;
            item.Quantity = quantity;
            writer.PlayerState.AddInboxItem(item);
            return item;
        }

        public InboxItem AddItem(LanguageStringIdentifier title, LanguageStringIdentifier description, string productId, int quantity)
        {
            using (PlayerStateWriter writer = new PlayerStateWriter("Inbox item " + productId))
            {
                InboxItem item = AddItem(title, null, productId, quantity, writer);
                item.DescriptionId = description;
                return item;
            }
        }

        /// <summary>
        /// Collects every item: each gives its prize and leaves the inbox.
        /// </summary>
        public void ClaimAllItems()
        {
            using (PlayerStateWriter writer = new PlayerStateWriter("Inbox claim"))
            {
                List<InboxItem> items = new List<InboxItem>(PlayerState.Instance.LocalInboxItems);
                foreach (InboxItem item in items)
                {
                    MonoSingleton<PrizeManager>.Instance.AwardPrize(item.ProductID, item.Quantity, true, writer);
                    writer.PlayerState.RemoveInboxItem(item.Id);
                }
            }
        }

        // Debug menu: puts a few prizes in the inbox.
        public void AddTestRewards()
        {
            AddItem(LanguageStringIdentifier.INBOX_DEFAULT_TITLE, LanguageStringIdentifier.INBOX_DEFAULT_TITLE, "GoldRing", 250);
            AddItem(LanguageStringIdentifier.INBOX_DEFAULT_TITLE, LanguageStringIdentifier.INBOX_DEFAULT_TITLE, "RedStarRing", 5);
        }
    }
}
