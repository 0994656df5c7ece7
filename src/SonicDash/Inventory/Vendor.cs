/*
 * Sells and gives products. A purchase in game currency is checked against the player's rings,
 * paid and given in one transaction (short of funds, the currency shortfall dialog follows when the
 * purchase asks for it); an app-store product goes through the store, and a product
 * paid by watching an advert waits for the advert to complete. The catalogue is the data file
 * Resources/VendorProducts.json. The completion callback gets the transaction's writer.
 */
using System.Collections.Generic;
using Lorsalio;
using Lorsalio.Localisation;
using SonicDash;
using SonicDash.Constants;
using SonicDash.Inventory;
using SonicDash.UI;
using SonicDash.Vip;
using UnityEngine;

/// <summary>
/// Holds at most one purchase waiting on an advert, and any number waiting on the app store, keyed
/// by store id. Both resolve later through dispatched events.
/// </summary>
public class Vendor : MonoSingleton<Vendor>
{
    /// <summary>
    /// On failure the writer is null; on success it is the still-open writer of the transaction.
    /// </summary>
    public delegate bool OnPurchaseComplete(bool success, PlayerStateWriter writer, VendorContext context);

    public class VendorContext
    {
        public VendorContext(string productId)
        {
            ProductID = productId;
            // Quantity multiplies both the cost and the content given.
            Quantity = 1;
        }

        public string ProductID { get; private set; }
        public int Quantity { get; set; }
    }

    public class PurchaseContext : VendorContext
    {
        public PurchaseContext(string productId) : base(productId)
        {
        }

        /// <summary>
        /// Picks which of the product's costs applies; see VendorProduct.CalculateCost for
        /// clamping.
        /// </summary>
        public int PurchaseIndex { get; set; }
        public bool PromptWhenShortOfFunds { get; set; }
        public bool PayWithIncentivisedAd { get; set; }
    }

    public class RewardContext : VendorContext
    {
        public RewardContext(string productId) : base(productId)
        {
        }
    }

    /// <summary>
    /// Filled in Awake by overwriting this object's serialized fields from the catalogue.
    /// </summary>
    [SerializeField]
    private List<VendorProduct> m_products = new List<VendorProduct>();

    /// <summary>
    /// A single slot: a second advert purchase fails while one is pending.
    /// </summary>
    private PurchaseContext m_pendingAdPurchase;
    private OnPurchaseComplete m_pendingAdCallback;
    /// <summary>
    /// Keyed by the app-store id the store reports back, not by the Vendor product id. A repeated
    /// request for the same id replaces the earlier entry.
    /// </summary>
    private Dictionary<string, KeyValuePair<PurchaseContext, OnPurchaseComplete>> m_pendingStorePurchases = new Dictionary<string, KeyValuePair<PurchaseContext, OnPurchaseComplete>>();

    protected override void Awake()
    {
        base.Awake();
        TextAsset catalogue = Resources.Load<TextAsset>("VendorProducts");
        if (catalogue != null)
        {
            // FromJsonOverwrite only replaces the fields named in the file; when the file is
            // missing, the serialized list stays as it is.
            JsonUtility.FromJsonOverwrite(catalogue.text, this);
        }
        HLEventDispatch.RegisterInterest("AdIncentivisedVideoComplete", this);
        HLEventDispatch.RegisterInterest("AdInactive", this);
        HLEventDispatch.RegisterInterest("ProvideContent", this);
        HLEventDispatch.RegisterInterest("PaymentFailed", this);
    }

    public VendorProduct GetProduct(string productId)
    {
        // Gives the first product with that ID, or null.
        return m_products.Find(product => product.ID == productId);
    }

    public void AttemptPurchase(string productId, int index, bool promptWhenShortOfFunds, OnPurchaseComplete callback)
    {
        PurchaseContext context = new PurchaseContext(productId);
        context.PurchaseIndex = index;
        context.PromptWhenShortOfFunds = promptWhenShortOfFunds;
        AttemptPurchase(context, callback);
    }

    public void AttemptPurchase(PurchaseContext context, OnPurchaseComplete callback)
    {
        // An unknown product fails at once, before any payment path is chosen.
        VendorProduct product = GetProduct(context.ProductID);
        if (product == null)
        {
            Debug.LogWarning("Vendor: no product " + context.ProductID);
            Fail(context, callback);
            return;
        }

        if (context.PayWithIncentivisedAd)
        {
            // Pending before the advert shows: its completion may be reported before Show returns.
            if (m_pendingAdPurchase == null && Ads.IsRewardedReady())
            {
                m_pendingAdPurchase = context;
                m_pendingAdCallback = callback;
                Ads.ShowRewardedVideo();
            }
            else
            {
                Fail(context, callback);
            }
            return;
        }

        // Store purchases are paid outside the game. Here the content only comes later, when
        // Event_ProvideContent runs.
        if (product.IsAppStoreProduct())
        {
            if (Store.RequestPayment(product.AppStoreID, context.Quantity, product.ID))
            {
                // Stored only once the store has taken the request, so a refused request fails
                // immediately instead.
                m_pendingStorePurchases[product.AppStoreID] = new KeyValuePair<PurchaseContext, OnPurchaseComplete>(context, callback);
            }
            else
            {
                Debug.Log("Vendor: the store did not take the payment for " + product.ID);
                Fail(context, callback);
            }
            return;
        }

        int cost;
        VendorProduct.ProductCost.Type costType;
        // For example, costs of 100 and 250 with index 5 clamp to 250; a Quantity of 3 then makes
        // the cost 750.
        product.CalculateCost(context.PurchaseIndex, out cost, out costType);
        cost *= context.Quantity;
        // Any cost type other than GoldRings is checked against red star rings.
        int balance = costType == VendorProduct.ProductCost.Type.GoldRings ? PlayerState.Instance.Rings : PlayerState.Instance.RedStarRings;
        if (balance < cost)
        {
            Debug.Log("Vendor: not enough " + costType + " for " + product.ID + " (" + balance + " of " + cost + ")");
            if (context.PromptWhenShortOfFunds)
            {
                // Shown once the dialog that asked for the purchase has closed.
                DialogGeneralInformation.DisplayProperties shortfall = new DialogGeneralInformation.DisplayProperties();
                shortfall.m_titleID = costType == VendorProduct.ProductCost.Type.GoldRings ? LanguageStringIdentifier.LABEL_NOT_ENOUGH_RINGS : LanguageStringIdentifier.LABEL_NOT_ENOUGH_RED_STAR_RINGS;
                DialogSystem.Instance.EnqueuePageAfterCurrent(DialogPageIdentifier.currency_shortfall, shortfall);
            }
            Fail(context, callback);
            return;
        }

        // The deduction and the content share one writer, so they belong to the same transaction,
        // which ends when the writer is disposed.
        using (PlayerStateWriter writer = new PlayerStateWriter("Purchase " + product.ID))
        {
            if (costType == VendorProduct.ProductCost.Type.GoldRings)
            {
                writer.PlayerState.AddRings(-cost);
            }
            else
            {
                writer.PlayerState.SpendRedStarRings(cost);
            }
            // The callback runs inside this block, while the writer is still open.
            RewardContent(context, writer, callback, "Purchase");
        }
    }

    /// <summary>
    /// Gives the product's content, Quantity times, through the writer, then calls the callback.
    /// </summary>
    public void RewardContent(VendorContext context, PlayerStateWriter writer, OnPurchaseComplete callback, string source)
    {
        // Nothing is given, and the callback is not called.
        VendorProduct product = GetProduct(context.ProductID);
        if (product == null)
        {
            Debug.LogWarning("Vendor: no product " + context.ProductID);
            return;
        }
        // For example, a product of 250 rings given with a Quantity of 2 adds 500.
        int amount = product.Quantity * context.Quantity;
        switch (product.Category)
        {
            case VendorProduct.ProductCategory.GoldRing:
                writer.PlayerState.AddRings(amount);
                break;
            case VendorProduct.ProductCategory.RedRing:
                // Only app-store red star rings count as purchased; rings from purchases in game
                // currency, adverts and prizes count as free.
                if (source == "AppStore")
                {
                    writer.PlayerState.AddPurchasedRedStarRings(amount);
                }
                else
                {
                    writer.PlayerState.AddFreeRedStarRings(amount);
                }
                break;
            case VendorProduct.ProductCategory.XP:
                writer.PlayerState.AddXP(amount);
                break;
            case VendorProduct.ProductCategory.Ticket:
                writer.PlayerState.AddTickets(amount);
                break;
            case VendorProduct.ProductCategory.VIP:
                // Read before PurchaseVipMode, so the dialog can tell whether this extended a VIP
                // period that was already running.
                bool extension = MonoSingleton<VipManager>.Instance.IsVip;
                MonoSingleton<VipManager>.Instance.PurchaseVipMode(amount, writer);
                // VIP given rather than bought: the won-VIP dialog tells of the hours won.
                if (source != "AppStore")
                {
                    SonicDash.UI.DialogSystem.Instance.EnqueuePage(SonicDash.UI.DialogPageIdentifier.won_VIP, null, page =>
                    {
                        page.GetComponent<SonicDash.UI.WonVipDialog>().VipHours = amount;
                        page.GetComponent<SonicDash.UI.WonVipDialog>().VipExtension = extension;
                    });
                }
                break;
            case VendorProduct.ProductCategory.Character:
                // Enum.Parse throws when the ContentId is not a name in CharacterDefines.Type.
                MonoSingleton<CharacterUnLocks>.Instance.UnLock((CharacterDefines.Type)System.Enum.Parse(typeof(CharacterDefines.Type), product.ContentId), writer);
                break;
            case VendorProduct.ProductCategory.Sprite:
                for (int i = 0; i < amount; ++i)
                {
                    MonoSingleton<SpriteInventory>.Instance.AddSprite(product.ContentId, writer);
                }
                break;
            case VendorProduct.ProductCategory.PrizeBox:
                // A prize box gives one of the products it lists, at random, for each box.
                string[] prizes = product.ContentId.Split(',');
                for (int i = 0; i < amount; ++i)
                {
                    // Random.Range with ints excludes its upper bound, so every index lies in the
                    // array.
                    RewardContent(new RewardContext(prizes[Random.Range(0, prizes.Length)].Trim()), writer, null, source);
                }
                break;
        }
        Debug.Log("Vendor: gave " + context.Quantity + " x " + product.ID + " (" + source + ")");
        if (callback != null)
        {
            // Called once, for the outer product only.
            callback(true, writer, context);
        }
    }

    public bool CanPurchaseWithIncentivisedAd()
    {
        return Ads.IsRewardedReady();
    }

    public void RequestIncentivisedAd()
    {
        Ads.Cache();
    }

    public void RestorePurchases()
    {
        Store.RestorePurchases();
    }

    private void Fail(VendorContext context, OnPurchaseComplete callback)
    {
        // The writer is null here, since no transaction was opened.
        if (callback != null)
        {
            callback(false, null, context);
        }
    }

    private void Event_AdIncentivisedVideoComplete(string adProvider)
    {
        // This is ignored when no advert purchase is pending.
        if (m_pendingAdPurchase != null)
        {
            PurchaseContext context = m_pendingAdPurchase;
            // The slot is cleared first, so the callback may start another advert purchase.
            m_pendingAdPurchase = null;
            using (PlayerStateWriter writer = new PlayerStateWriter("Advert reward " + context.ProductID))
            {
                // The source "Advert" makes any red star rings given here count as free.
                RewardContent(context, writer, m_pendingAdCallback, "Advert");
            }
        }
    }

    // An advert closed without completing pays nothing.
    private void Event_AdInactive(string adProvider)
    {
        // A completed advert has already cleared the slot, so a later inactive report does not
        // also fail the purchase.
        if (m_pendingAdPurchase != null)
        {
            PurchaseContext context = m_pendingAdPurchase;
            m_pendingAdPurchase = null;
            Fail(context, m_pendingAdCallback);
        }
    }

    private void Event_ProvideContent(string fileName, int transactionId, ProvideContentSource source, string productId, string transactionIdentifier,
        string signature, string publicKey, string productTypeName, long expirationDate, string productSet)
    {
        KeyValuePair<PurchaseContext, OnPurchaseComplete> pending;
        // A delivery for an id not requested through this Vendor is ignored.
        if (!m_pendingStorePurchases.TryGetValue(productId, out pending))
        {
            return;
        }
        // Removed before rewarding, so a second delivery of the same id is ignored.
        m_pendingStorePurchases.Remove(productId);
        using (PlayerStateWriter writer = new PlayerStateWriter("Store purchase " + pending.Key.ProductID))
        {
            CTNetTypes.IAPTransactionInfo iapData = new CTNetTypes.IAPTransactionInfo();
            iapData.ProductId = productId;
            iapData.TransactionId = transactionIdentifier;
            // The store's product id and transaction id travel with this transaction.
            writer.AttachIAPData(iapData);
            RewardContent(pending.Key, writer, pending.Value, "AppStore");
        }
    }

    private void Event_PaymentFailed(string productId, PaymentErrorCode error)
    {
        KeyValuePair<PurchaseContext, OnPurchaseComplete> pending;
        // Only a pending request is failed. A failure for an id with nothing pending does nothing.
        if (m_pendingStorePurchases.TryGetValue(productId, out pending))
        {
            m_pendingStorePurchases.Remove(productId);
            Fail(pending.Key, pending.Value);
        }
    }
}
