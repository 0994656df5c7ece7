/*
 * The player's inbox: prizes waiting to be collected (mission and distance rewards kept in the
 * player state, and the server's gift messages such as event rewards). Collecting an item gives its
 * product (a league promotion instead shows its new rank); a gift message is claimed with the
 * transaction that gives it, so the server drops it.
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
            get { return (PlayerState.Instance != null ? PlayerState.Instance.LocalInboxItems.Count : 0) + GiftMessages().Count; }
        }

        /// <summary>
        /// The waiting items, for the inbox page to list: the player state's, then each gift message as an item.
        /// </summary>
        public List<InboxItem> Items
        {
            get
            {
                List<InboxItem> items = new List<InboxItem>();
                if (PlayerState.Instance != null)
                {
                    items.AddRange(PlayerState.Instance.LocalInboxItems);
                }
                foreach (ServerDispatchMessages.MessageEntry gift in GiftMessages())
                {
                    InboxItem item = new InboxItem();
                    item.Id = gift.MessageID;
                    item.Title = LanguageStringIdentifier.INBOX_DEFAULT_TITLE;
                    item.DescriptionId = LanguageStringIdentifier.INBOX_DEFAULT_MESSAGE;
                    item.ProductID = gift.GiftProductId;
                    item.Quantity = gift.GiftQuantity;
                    items.Add(item);
                }
                return items;
            }
        }

        private static List<ServerDispatchMessages.MessageEntry> GiftMessages()
        {
            List<ServerDispatchMessages.MessageEntry> gifts = new List<ServerDispatchMessages.MessageEntry>();
            if (ServerDispatchMessages.Messages != null)
            {
                gifts.AddRange(ServerDispatchMessages.Messages.FindAll(m => !string.IsNullOrEmpty(m.GiftProductId)));
            }
            return gifts;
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
                    if (item.NewRank > 0)
                    {
                        // A league promotion: its dialog shows the new rank.
                        SonicDash.UI.DialogSystem.Instance.ShowPage(SonicDash.UI.DialogPageIdentifier.league_ranking, null, page => ((SonicDash.UI.LeagueRankingDialog)page).Setup(item));
                    }
                    else
                    {
                        MonoSingleton<PrizeManager>.Instance.AwardPrize(item.ProductID, item.Quantity, true, writer);
                    }
                    writer.PlayerState.RemoveInboxItem(item.Id);
                }
            }
            foreach (ServerDispatchMessages.MessageEntry gift in GiftMessages())
            {
                using (PlayerStateWriter writer = new PlayerStateWriter("Inbox gift claim"))
                {
                    MonoSingleton<PrizeManager>.Instance.AwardPrize(gift.GiftProductId, gift.GiftQuantity, true, writer);
                    writer.AttachMessageClaim(new CTNetTypes.MessageClaim { MessageId = gift.MessageID });
                }
                ServerDispatchMessages.Messages.Remove(gift);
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
