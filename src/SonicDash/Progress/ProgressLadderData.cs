/*
 * Serializable data for a progress ladder. Each level item holds an XP threshold, an XP range, a
 * multiplier and its list of rewards. Each reward records its type, identifier, quantity, text and
 * image, plus runtime-only links to character and feature data. GetHighestPriorityReward reduces a
 * level's rewards to a single type.
 */
using System.Collections.Generic;

namespace SonicDash.Progress
{
	[System.Serializable]
	public class ProgressLadderItem
	{
		public int m_xpThreshold;

		public List<ProgressLadderReward> m_levelRewardList = new List<ProgressLadderReward>();

		public int m_levelXpMin;

		public int m_levelXpMax;

		public float m_levelMultiplier;

		/// <summary>
		/// Scans every reward and picks by fixed priority, Feature over CharacterAvailability over
		/// PrizeBox, whatever their order in the list; for example, rewards [PrizeBox, Feature]
		/// give Feature. Any other types, or an empty list, give None.
		/// </summary>
		public ProgressLadderManager.RewardType GetHighestPriorityReward(int level)
		{
			bool hasFeature = false;
			bool hasCharacterAvailability = false;
			bool hasPrizeBox = false;

			for (int i = 0; i < m_levelRewardList.Count; i++)
			{
				if (m_levelRewardList[i].m_rewardType == ProgressLadderManager.RewardType.Feature)
				{
					hasFeature = true;
				}

				if (m_levelRewardList[i].m_rewardType == ProgressLadderManager.RewardType.CharacterAvailability)
				{
					hasCharacterAvailability = true;
				}

				if (m_levelRewardList[i].m_rewardType == ProgressLadderManager.RewardType.PrizeBox)
				{
					hasPrizeBox = true;
				}
			}

			if (hasFeature)
			{
				return ProgressLadderManager.RewardType.Feature;
			}
			else if (hasCharacterAvailability)
			{
				return ProgressLadderManager.RewardType.CharacterAvailability;
			}
			else if (hasPrizeBox)
			{
				return ProgressLadderManager.RewardType.PrizeBox;
			}

			return ProgressLadderManager.RewardType.None;
		}
	}

	[System.Serializable]
	public class ProgressLadderReward
	{
		public string m_name = "RewardItem";

		public ProgressLadderManager.RewardType m_rewardType;

		public string m_rewardIdentifier;

		public float m_rewardQuantity = 1f;

		public string m_text = string.Empty;
		public UnityEngine.Sprite m_rewardImage;

		/// <summary>
		/// Excluded from serialization, so these references must be filled in at runtime.
		/// </summary>
		[System.NonSerialized]
		public SonicDash.Player.Components.TeamSwapCharacterInformation m_characterInfo;

		[System.NonSerialized]
		public UnlockableFeature m_featureInfo;

		public bool m_disabledByMigration = false;
	}
}
