/*
 * The progress ladder page: one display item per XP level, from the first level up. Friends'
 * markers are placed on it by the level their XP reaches.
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
