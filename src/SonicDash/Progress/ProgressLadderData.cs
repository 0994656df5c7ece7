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

		public ProgressLadderManager.RewardType GetHighestPriorityReward(int level)
		{
			bool flag = false;
			bool flag2 = false;
			bool flag3 = false;

			for (int i = 0; i < m_levelRewardList.Count; i++)
			{
				if (m_levelRewardList[i].m_rewardType == ProgressLadderManager.RewardType.Feature)
				{
					flag = true;
				}

				if (m_levelRewardList[i].m_rewardType == ProgressLadderManager.RewardType.CharacterAvailability)
				{
					flag2 = true;
				}

				if (m_levelRewardList[i].m_rewardType == ProgressLadderManager.RewardType.PrizeBox)
				{
					flag3 = true;
				}
			}

			if (flag)
			{
				return ProgressLadderManager.RewardType.Feature;
			}
			else if (flag2)
			{
				return ProgressLadderManager.RewardType.CharacterAvailability;
			}
			else if (flag3)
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

		[System.NonSerialized]
		public SonicDash.Player.Components.TeamSwapCharacterInformation m_characterInfo;

		[System.NonSerialized]
		public UnlockableFeature m_featureInfo;

		public bool m_disabledByMigration = false;
	}
}
