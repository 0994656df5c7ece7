/*
 * Describes one event reward tier: a score threshold plus parallel arrays of product ids and
 * quantities, filled from server data or restored from an HLPropertyList. GetTopPrize asks the
 * Vendor singleton for each product's category to choose a headline reward. Index getters fall
 * back to "GoldRing" and a quantity of 0 when the index is out of range.
 */
using UnityEngine;

namespace SonicDash.Events
{
    public class EventReward
    {
        /// <summary>
        /// Score threshold for this tier, set from server data or a loaded save.
        /// </summary>
        private int m_threshold;
        /// <summary>
        /// Parallel with m_rewardQuanities: index i of both arrays describes the same reward. Both
        /// stay null until CreateFromServerData runs or a load finds a count key.
        /// </summary>
        private string[] m_rewards;
        private int[] m_rewardQuanities;

        private static string SaveProperty_RewardThreshold = "Reward_Threshold";
        private static string SaveProperty_RewardNumRewards = "Reward_NumRewards";
        private static string SaveProperty_RewardType = "Reward_Type";
        private static string SaveProperty_RewardQuantity = "Reward_Quantity";

        public int Threshold
        {
            get
            {
                return m_threshold;
            }
        }

        /// <summary>
        /// Requires the arrays to be set.
        /// </summary>
        public int NumRewards
        {
            get
            {
                return m_rewards.Length;
            }
        }

        public string GetReward(int index)
        {
            if (index >= 0 && index < m_rewards.Length)
            {
                return m_rewards[index];
            }

            return "GoldRing";
        }


        public int GetRewardQuantity(int index)
        {
            if (index >= 0 && index < m_rewardQuanities.Length)
            {
                return m_rewardQuanities[index];
            }

            return 0;
        }

        /// <summary>
        /// Picks the reward whose vendor category has the highest int value. Ties keep the earliest
        /// reward because the test is strict, so categories 1, 3, 3 pick index 1. If no category
        /// exceeds 0, index 0 is chosen. An empty list yields "GoldRing" and 0.
        /// </summary>
        public void GetTopPrize(out string theType, out int quantity)
        {
            int chosenIndex = 0;
            int typeWeight = 0;
            for (int iIndex = 0; iIndex < m_rewards.Length; iIndex++)
            {
                VendorProduct product = MonoSingleton<Vendor>.Instance.GetProduct(m_rewards[iIndex]);
                if ((int)product.Category > typeWeight)
                {
                    chosenIndex = iIndex;
                    typeWeight = (int)product.Category;
                }
            }

            if (chosenIndex >= 0 && chosenIndex < m_rewards.Length)
            {
                theType = m_rewards[chosenIndex];
                quantity = m_rewardQuanities[chosenIndex];
            }
            else
            {
                theType = "GoldRing";
                quantity = 0;
            }
        }

        /// <summary>
        /// Replaces the threshold and all rewards, keeping the server's list order.
        /// </summary>
        public void CreateFromServerData(CTNetTypes.EventRewardDef rewards)
        {
            m_threshold = rewards.Threshold;
            int numListEntries = rewards.RewardList.Length;
            m_rewards = new string[numListEntries];
            m_rewardQuanities = new int[numListEntries];

            for (int iIndex = 0; iIndex < numListEntries; iIndex++)
            {
                m_rewards[iIndex] = rewards.RewardList[iIndex].ProductId;
                m_rewardQuanities[iIndex] = rewards.RewardList[iIndex].Quantity;
            }
        }

        /// <summary>
        /// Keys are the reward name plus a fragment, with the index appended for each reward. Both
        /// arrays must be set and of equal length.
        /// </summary>
        public void OnPropertyStoreSave(HLPropertyList propertyList, string rewardName)
        {
            propertyList.AddProperty<int>(rewardName + SaveProperty_RewardThreshold, m_threshold);

            propertyList.AddProperty<int>(rewardName + SaveProperty_RewardNumRewards, m_rewards.Length);
            for (int i = 0; i < m_rewards.Length; i++)
            {
                propertyList.AddProperty<string>(rewardName + SaveProperty_RewardType + i.ToString(), m_rewards[i]);
                propertyList.AddProperty<int>(rewardName + SaveProperty_RewardQuantity + i.ToString(), m_rewardQuanities[i]);
            }
        }

        /// <summary>
        /// A value whose key is absent keeps its current content. When the count key exists, both
        /// arrays are rebuilt to that size, and missing per-index keys leave null or 0.
        /// </summary>
        public void OnPropertyStoreLoad(HLPropertyList propertyList, string rewardName)
        {
            if (propertyList.PropertyValid(rewardName + SaveProperty_RewardThreshold))
            {
                m_threshold = propertyList.AsInt(rewardName + SaveProperty_RewardThreshold);
            }

            if (propertyList.PropertyValid(rewardName + SaveProperty_RewardNumRewards))
            {
                int size = propertyList.AsInt(rewardName + SaveProperty_RewardNumRewards);
                m_rewards = new string[size];
                m_rewardQuanities = new int[size];
                for (int i = 0; i < size; i++)
                {
                    if (propertyList.PropertyValid(rewardName + SaveProperty_RewardType + i.ToString()))
                    {
                        m_rewards[i] = propertyList.AsString(rewardName + SaveProperty_RewardType + i.ToString());
                    }

                    if (propertyList.PropertyValid(rewardName + SaveProperty_RewardQuantity + i.ToString()))
                    {
                        m_rewardQuanities[i] = propertyList.AsInt(rewardName + SaveProperty_RewardQuantity + i.ToString());
                    }
                }
            }
        }
    }
}
