/*
 * The XP ladder: the XP each level needs, its global score multiplier and rewards (the data file
 * Resources/ProgressLadder.json), and the XP given for character evolves. Levels count from 0;
 * the XP of a level is what finishes it. Level-up interstitials wait in a list until shown.
 */
using System.Collections.Generic;
using SonicDash.UI;
using UnityEngine;

namespace SonicDash.Progress
{
    public class ProgressLadderManager : MonoSingleton<ProgressLadderManager>
    {
        public enum RewardType
        {
            None,
            Feature,
            CharacterAvailability,
            PrizeBox,
        }

        [SerializeField]
        private List<ProgressLadderItem> m_ladder = new List<ProgressLadderItem>();
        [SerializeField]
        private int m_characterFirstEvolveXP;
        [SerializeField]
        private int m_characterSecondEvolveXP;
        [SerializeField]
        private int m_characterFinalEvolveXP;

        private List<LevelUpInterstitialDialog.IntersititialRewardDisplayInfo> m_interstitials = new List<LevelUpInterstitialDialog.IntersititialRewardDisplayInfo>();

        public int CharacterFirstEvolveXP { get { return m_characterFirstEvolveXP; } }
        public int CharacterSecondEvolveXP { get { return m_characterSecondEvolveXP; } }
        public int CharacterFinalEvolveXP { get { return m_characterFinalEvolveXP; } }

        protected override void Awake()
        {
            base.Awake();
            TextAsset ladder = Resources.Load<TextAsset>("ProgressLadder");
            if (ladder != null)
            {
                JsonUtility.FromJsonOverwrite(ladder.text, this);
            }
        }

        public int GetLevelForXp(int xp)
        {
            int level = 0;
            while (level < m_ladder.Count - 1 && xp >= m_ladder[level].m_xpThreshold)
            {
                ++level;
            }
            return level;
        }

        public int GetXpForLevel(int level)
        {
            return m_ladder[Mathf.Clamp(level, 0, m_ladder.Count - 1)].m_xpThreshold;
        }

        public int GetMaxXP()
        {
            return m_ladder[m_ladder.Count - 1].m_xpThreshold;
        }

        public int GetMaxXpLevel()
        {
            return m_ladder.Count;
        }

        public float GetGlobalMultiplierForLevel(int level)
        {
            return m_ladder[Mathf.Clamp(level, 0, m_ladder.Count - 1)].m_levelMultiplier;
        }

        public ProgressLadderMasterColours GetMasterColours()
        {
            return GetComponent<ProgressLadderMasterColours>();
        }

        public void AddInterstitialListDebug(LevelUpInterstitialDialog.IntersititialRewardDisplayInfo info)
        {
            m_interstitials.Add(info);
        }

        public void ShowRewardInterstitials()
        {
            foreach (LevelUpInterstitialDialog.IntersititialRewardDisplayInfo info in m_interstitials)
            {
                DialogSystem.Instance.EnqueuePage(DialogPageIdentifier.level_up_interstitial, info);
            }
            m_interstitials.Clear();
        }
    }
}
