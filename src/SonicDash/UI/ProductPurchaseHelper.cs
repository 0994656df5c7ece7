/*
 * Buys one unit of a serialized product at a serialized cost index through the Vendor singleton
 * when AttemptPurchase is invoked, with no completion callback.
 */
using UnityEngine;


namespace SonicDash.UI
{
	public class ProductPurchaseHelper : MonoBehaviour
	{
		[SerializeField] string m_productID = string.Empty;
		[SerializeField] int m_costIndex = 0;

		public void AttemptPurchase()
		{
			Vendor.PurchaseContext ourContext = new Vendor.PurchaseContext(m_productID);
			ourContext.PurchaseIndex = m_costIndex;
			ourContext.Quantity = 1;
            MonoSingleton<Vendor>.Instance.AttemptPurchase(ourContext, (Vendor.OnPurchaseComplete)null);
		}
	}
}
