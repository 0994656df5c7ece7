/*
 * Shows the reward sprite for the current or next mission of one of two mission chains, plus a
 * count tag when that reward is a prize box. Setup runs on enable and again whenever ChainA
 * changes value; it clears the cached sprite and hides the tag first, then looks up the mission,
 * its Reward component and the matching vendor product.
 */
using UnityEngine;
using UnityEngine.UI;

using SonicDash.Missions;
using SonicDash.Inventory;
using Lorsalio.Localisation;

public class MissionRewardIcon : MonoBehaviour {

	/// <summary>
	/// Falls back to the default sprite while no reward sprite was found; assigning to this
	/// property has no effect.
	/// </summary>
	public Sprite PrizeImage {
		get {
			if(m_prizeImage != null) {
				return m_prizeImage;
			} else {
				return m_defaultPrizeImage;
			}
		} set {} 
	}

	public bool ChainA
	{
		get
		{
			return m_IsChainA;
		}
		set
		{
			if ( m_IsChainA != value)
			{
				m_IsChainA = value;

				Setup();
			}
		}
	}

    public void OnEnable()
	{
		Setup();
	}

	private void Setup()
	{
		Mission currentMission = MissionManager.Instance.GetCurrentMission(m_IsChainA);
		// With m_NextMission set, the next mission replaces the current one from the same chain.
		if (m_NextMission)
			currentMission = MissionManager.Instance.GetNextMission(m_IsChainA);

		// Cleared so a mission without a reward shows the default sprite rather than a stale one.
		m_prizeImage = null;
		if (m_boxTag != null)
			m_boxTag.SetActive(false);

		if (currentMission != null)
		{
			Reward prize = currentMission.GetComponent<Reward>();
			if (prize != null)
			{
				m_prizeImage = PrizeManager.Instance.ProductIdToPrizeImage(prize.ProductID);

				//See if we need to set up the box tag
				VendorProduct prod = Vendor.Instance.GetProduct(prize.ProductID);
				if ( prod.Category == VendorProduct.ProductCategory.PrizeBox && m_boxTag != null)
				{
					// The tag shows only for more than one box: a RewardInteger of 3 shows it, 1
					// hides it; the label text is written either way.
					m_boxTag.SetActive(prize.RewardInteger > 1);

					//Now the count
					Text countLabel = m_boxTag.GetComponentInChildren<Text>();
					if (countLabel != null)
					{
						countLabel.text = string.Format(HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_PRIZE_MULTIPLIER), prize.RewardInteger);
					}
				}
			}
		}
	}

	[SerializeField]
	private bool m_NextMission;

	[SerializeField]
	private Sprite m_defaultPrizeImage;
	
	[SerializeField]
	private bool m_IsChainA = true;

	//The tag to say there are multiple boxes available
	[SerializeField]
	private GameObject m_boxTag;

	private Sprite m_prizeImage;


}
