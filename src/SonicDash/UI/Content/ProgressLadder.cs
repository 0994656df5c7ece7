/*
 * The progress ladder page: one display item per XP level, from the first level up. Friends'
 * markers are placed on it by the level their XP reaches. Showing it completes pending level-ups
 * and brings up their rewards' interstitials.
 */
using SonicDash.Progress;
using UnityEngine;

namespace SonicDash.UI.Content
{
    public class ProgressLadder : MenuPage
    {
        [SerializeField]
        private ProgressLadderDisplayItem[] m_displayItems;

        /// <summary>
        /// Levels reached since the ladder was last shown are taken on as it shows: the player's
        /// marker moves up to the XP, the global multiplier rises to the new level's, the
        /// features of each new level (counted from 1) unlock and its rewards are given.
        /// </summary>
        public override void Show(object parameters)
        {
            base.Show(parameters);
            int shownLevel = ProgressLadderManager.Instance.GetLevelForXp(PlayerState.Instance.ProgressLadderAnimatedXPAmount);
            int level = PlayerState.Instance.GetXPLevel;
            if (level > shownLevel)
            {
                using (PlayerStateWriter writer = new PlayerStateWriter("Level Up"))
                {
                    writer.PlayerState.SetProgressLadderAnimatedXPAmount(PlayerState.Instance.XP);
                    writer.PlayerState.SetGlobalMultiplier(Mathf.Max(PlayerState.Instance.GlobalMultiplier, ProgressLadderManager.Instance.GetGlobalMultiplierForLevel(level)));
                    for (int reached = shownLevel + 1; reached <= level; ++reached)
                    {
                        FeatureUnlockManager.Instance.TriggerUnlockForLevel(writer, reached + 1);
                        ProgressLadderManager.Instance.AwardLevelRewards(reached, writer);
                    }
                }
                ProgressLadderManager.Instance.ShowRewardInterstitials();
            }
        }

        /// <summary>
        /// The display item of the level that the XP is in; level gets that level's index.
        /// </summary>
        public ProgressLadderDisplayItem GetDisplayItemForXP(int xp, out int level)
        {
            level = ProgressLadderManager.Instance.GetLevelForXp(xp);
            return GetDisplayItemForLevel(level);
        }

        /// <summary>
        /// The display item of the level; past the top of the ladder, the top level's.
        /// </summary>
        public ProgressLadderDisplayItem GetDisplayItemForLevel(int level)
        {
            return m_displayItems[Mathf.Clamp(level, 0, m_displayItems.Length - 1)];
        }
    }
}
