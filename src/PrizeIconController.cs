/*
 * Shows the single icon matching a prize category after hiding all four, so categories outside the
 * switch leave every icon hidden. If any of the four icon references is unset, the method changes
 * nothing at all.
 */
using UnityEngine;

using SonicDash.Inventory;

public class PrizeIconController : MonoBehaviour {

	public void RefreshImageWithType(VendorProduct.ProductCategory PrizeType)
	{
		if(m_goldRingIcon != null && m_redRingIcon != null && m_xpIcon != null && m_vipIcon != null){
			m_goldRingIcon.SetActive(false);
			m_redRingIcon.SetActive(false);
			m_xpIcon.SetActive(false);
			m_vipIcon.SetActive(false);
			switch(PrizeType){
				case VendorProduct.ProductCategory.GoldRing:
					m_goldRingIcon.SetActive(true);
					break;
				case VendorProduct.ProductCategory.RedRing:
					m_redRingIcon.SetActive(true);
					break;
			    case VendorProduct.ProductCategory.XP:
					m_xpIcon.SetActive(true);
					break;
				case VendorProduct.ProductCategory.VIP:
				    m_vipIcon.SetActive(true);
					break;
			}
		}
	}
	[SerializeField]
	GameObject m_goldRingIcon;

	[SerializeField]
	GameObject m_redRingIcon;

	[SerializeField]
	GameObject m_xpIcon;

	[SerializeField]
	GameObject m_vipIcon;
}
