/*
 * Shows one vendor product's price on a Text label and switches on the gold ring or red star ring
 * icon that matches its cost type. RefreshFields runs on every OnEnable and can be called from
 * outside after the public properties change. It takes the product ID and cost index either from
 * the serialized fields or from PropertyReference objects, then asks the Vendor singleton for the
 * product. When no product matches the ID, the label and icons keep whatever they showed before.
 */
using UnityEngine;
using SonicDash.UI;
using UnityEngine.UI;

namespace SonicDash.UI
{
	public class ProductPriceHelper : MonoBehaviour 
	{
		public enum ProductIDSource
		{
			Property,
			ProductName
		}
		[SerializeField] ProductIDSource m_PIDSource = ProductIDSource.ProductName;
		[SerializeField] string m_productID = string.Empty;
		[SerializeField] PropertyReference m_productIDreference;
		
		public enum CostIndexSource
		{
			Property,
			CostIndex
		}
		[SerializeField] CostIndexSource m_costIndexSource = CostIndexSource.CostIndex;
		[SerializeField] int m_costIndex = 0;
		[SerializeField] PropertyReference m_costIndexReference;

		[SerializeField] Text m_priceLable = null;
		[SerializeField] GameObject m_redStarRingIcon = null;
		[SerializeField] GameObject m_goldRingIcon = null;

		[SerializeField] bool m_liveUpdate = false;

		public int CostIndex
		{
			set { m_costIndex = value; }
			get { return m_costIndex;} 
		}
		public CostIndexSource CostIDSource
		{
			set { m_costIndexSource = value; }
			get { return m_costIndexSource; }
		}

		public string ProductID
		{
			set { m_productID = value; }
			get { return m_productID; }
		}

		public ProductIDSource PIDSource {
			set { m_PIDSource = value; }
			get { return m_PIDSource; }
		}

		void OnEnable()
		{
			RefreshFields();
		}

		void Update()
		{
			if(m_liveUpdate)
			{
				RefreshFields();
			}
		}

		public void RefreshFields()
		{
			// Catch any overriden values.
			string pID = m_productID;
			if((m_PIDSource == ProductIDSource.Property) && (m_productIDreference != null))
			{
				pID = m_productIDreference.Get().ToString();
			}
			
			int costIndex = m_costIndex;
			if((m_costIndexSource == CostIndexSource.Property) && (m_costIndexReference != null))
			{
				// A property value below zero is clamped to 0, so -1 prices the first cost. The
				// serialized m_costIndex is used as it stands.
				costIndex = (int)m_costIndexReference.Get();
				if(costIndex < 0)
				{
					costIndex = 0;
				}
			}

			VendorProduct ourProduct = MonoSingleton<Vendor>.Instance.GetProduct(pID);
			if(ourProduct != null)
			{
				if(ourProduct.GetSupportsProductCostIndex(costIndex))
				{
					// App store products hide both currency icons, so only the formatted string
					// carries the price.
					if(!ourProduct.IsAppStoreProduct())
					{
						VendorProduct.ProductCost.Type eCostType;
						int iCostAmount;
						ourProduct.CalculateCost(costIndex, out iCostAmount, out eCostType);

						if(m_goldRingIcon != null)
							m_goldRingIcon.SetActive(eCostType == VendorProduct.ProductCost.Type.GoldRings);
						if(m_redStarRingIcon != null)
							m_redStarRingIcon.SetActive(eCostType == VendorProduct.ProductCost.Type.RedStarRings);
					}
					else
					{
						// Special treatment for App Store products
						if (m_goldRingIcon != null)
							m_goldRingIcon.SetActive(false);
						
						if(m_redStarRingIcon != null)
							m_redStarRingIcon.SetActive(false);
					}

					m_priceLable.text = ourProduct.GetFormattedCost(costIndex);
				}
				else
				{
					// When the index isn't supported, the icons keep their last state but the
					// label is still filled from GetFormattedCost.
					m_priceLable.text = ourProduct.GetFormattedCost(costIndex);
				}
			}
		}
	}
}
