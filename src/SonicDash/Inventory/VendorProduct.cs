/*
 * One product the Vendor sells or gives: what it contains (a category, an amount per unit and,
 * for characters, sprites and prize boxes, the content's name) and what it costs, either in game
 * currency (one cost per index, e.g. per sprite level) or through the app store.
 */
using System;
using UnityEngine;

[Serializable]
public class VendorProduct
{
    // Ordered from the least to the most valuable kind of content.
    public enum ProductCategory
    {
        None,
        Service,
        GoldRing,
        XP,
        Ticket,
        RedRing,
        Sprite,
        PrizeBox,
        VIP,
        Character,
    }

    [Serializable]
    public class ProductCost
    {
        public enum Type
        {
            GoldRings,
            RedStarRings,
        }

        public Type m_type;
        public int m_amount;
    }

    [SerializeField]
    private string m_id = string.Empty;
    [SerializeField]
    private ProductCategory m_category = ProductCategory.None;
    [SerializeField]
    private int m_quantity = 1;
    [SerializeField]
    private string m_contentId = string.Empty;
    [SerializeField]
    private ProductCost[] m_costs = new ProductCost[0];
    [SerializeField]
    private string m_appStoreId = string.Empty;

    public string ID { get { return m_id; } }
    public ProductCategory Category { get { return m_category; } }
    public int Quantity { get { return m_quantity; } }
    public string ContentId { get { return m_contentId; } }
    public string AppStoreID { get { return m_appStoreId; } }

    public bool IsAppStoreProduct()
    {
        return !string.IsNullOrEmpty(m_appStoreId);
    }

    public bool GetSupportsProductCostIndex(int index)
    {
        return IsAppStoreProduct() || (index >= 0 && index < m_costs.Length);
    }

    /// <summary>
    /// The cost at the index; an index past the last cost uses the last one. Free when it has none.
    /// </summary>
    public void CalculateCost(int index, out int cost, out ProductCost.Type type)
    {
        cost = 0;
        type = ProductCost.Type.GoldRings;
        if (m_costs.Length > 0)
        {
            ProductCost productCost = m_costs[Mathf.Clamp(index, 0, m_costs.Length - 1)];
            cost = productCost.m_amount;
            type = productCost.m_type;
        }
    }

    public string GetFormattedCost(int index)
    {
        if (IsAppStoreProduct())
        {
            return Lorsalio.Store.GetProductCost(m_appStoreId);
        }
        int cost;
        ProductCost.Type type;
        CalculateCost(index, out cost, out type);
        return cost.ToString("N0");
    }
}
