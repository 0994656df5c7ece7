/*
 * The XP ladder: the XP each level needs, its global score multiplier and rewards (the data file
 * Resources/ProgressLadder.json), and the XP given for character evolves. Levels count from 0;
 * the XP of a level is what finishes it. Level-up interstitials wait in a list until shown: one for
 * each reward of a level newly reached, whose prize boxes go to the inbox.
 */
using System.Collections.Generic;
using Lorsalio.Localisation;
using SonicDash.Constants;
using SonicDash.UI;
using UnityEngine;

namespace SonicDash.Progress
{
    public class ProgressLadderManager : MonoSingleton<ProgressLadderManager>
    {
        /// <summary>
        /// Decides how AwardLevelRewards handles a reward. Feature and CharacterAvailability only
        /// queue a message, and PrizeBox also posts an inbox item. None posts nothing but still
        /// queues an interstitial of the prize-box kind with the prize text.
        /// </summary>
        public enum RewardType
        {
            None,
            Feature,
            CharacterAvailability,
            PrizeBox,
        }

        /// <summary>
        /// Entry i holds the XP threshold, global multiplier and reward list of level i. The ladder
        /// must keep at least one entry, because every lookup indexes it.
        /// </summary>
        [SerializeField]
        private List<ProgressLadderItem> m_ladder = new List<ProgressLadderItem>();
        /// <summary>
        /// The three evolve XP values are loaded from the same JSON as the ladder when it names
        /// them, and are read through the properties below.
        /// </summary>
        [SerializeField]
        private int m_characterFirstEvolveXP;
        [SerializeField]
        private int m_characterSecondEvolveXP;
        [SerializeField]
        private int m_characterFinalEvolveXP;

        /// <summary>
        /// Entries built by AwardLevelRewards or the debug adder wait here, in the order added.
        /// ShowRewardInterstitials is the only method that empties the list.
        /// </summary>
        private List<LevelUpInterstitialDialog.IntersititialRewardDisplayInfo> m_interstitials = new List<LevelUpInterstitialDialog.IntersititialRewardDisplayInfo>();

        public int CharacterFirstEvolveXP { get { return m_characterFirstEvolveXP; } }
        public int CharacterSecondEvolveXP { get { return m_characterSecondEvolveXP; } }
        public int CharacterFinalEvolveXP { get { return m_characterFinalEvolveXP; } }

        /// <summary>
        /// Loading happens after the base Awake has run. FromJsonOverwrite writes only the fields
        /// the JSON names onto this component, so inspector values stay for any field it leaves
        /// out, and all of them stay if the resource is missing.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            TextAsset ladder = Resources.Load<TextAsset>("ProgressLadder");
            if (ladder != null)
            {
                JsonUtility.FromJsonOverwrite(ladder.text, this);
            }
        }

        /// <summary>
        /// Climbs while xp reaches the current entry's threshold, never going past the last entry.
        /// With thresholds 100, 300 and 600, xp 250 passes 100 but not 300 and gives 1. Xp 1000
        /// stops at 2, the last index, so the result never exceeds Count - 1.
        /// </summary>
        public int GetLevelForXp(int xp)
        {
            int level = 0;
            while (level < m_ladder.Count - 1 && xp >= m_ladder[level].m_xpThreshold)
            {
                ++level;
            }
            return level;
        }

        /// <summary>
        /// The level is clamped, so negative levels read entry 0 and levels past the end read the
        /// last threshold.
        /// </summary>
        public int GetXpForLevel(int level)
        {
            return m_ladder[Mathf.Clamp(level, 0, m_ladder.Count - 1)].m_xpThreshold;
        }

        /// <summary>
        /// This is the same value GetXpForLevel gives for any level at or past the last entry.
        /// </summary>
        public int GetMaxXP()
        {
            return m_ladder[m_ladder.Count - 1].m_xpThreshold;
        }

        /// <summary>
        /// Returns the entry count, which is one more than the highest index GetLevelForXp can
        /// return.
        /// </summary>
        public int GetMaxXpLevel()
        {
            return m_ladder.Count;
        }

        /// <summary>
        /// The level is clamped the same way as in GetXpForLevel.
        /// </summary>
        public float GetGlobalMultiplierForLevel(int level)
        {
            return m_ladder[Mathf.Clamp(level, 0, m_ladder.Count - 1)].m_levelMultiplier;
        }

        /// <summary>
        /// Looked up on this GameObject at each call; Unity returns null when no such component is
        /// attached.
        /// </summary>
        public ProgressLadderMasterColours GetMasterColours()
        {
            return GetComponent<ProgressLadderMasterColours>();
        }

        /// <summary>
        /// Queues an entry directly, giving no reward. It is shown on the next
        /// ShowRewardInterstitials call.
        /// </summary>
        public void AddInterstitialListDebug(LevelUpInterstitialDialog.IntersititialRewardDisplayInfo info)
        {
            m_interstitials.Add(info);
        }

        /// <summary>
        /// Gives the rewards of a level newly reached, a prize box into the inbox, and queues the
        /// interstitial of each: the feature with its page, the character now on offer, the box.
        /// </summary>
        public void AwardLevelRewards(int level, PlayerStateWriter writer)
        {
            // Indexes the ladder without clamping, so level must be a valid entry index. The
            // feature lookup and the interstitial use level + 1 instead.
            foreach (ProgressLadderReward reward in m_ladder[level].m_levelRewardList)
            {
                // These defaults describe a prize box; the branches below replace them for
                // features and characters.
                LevelUpInterstitialDialog.InterstitialRewardType type = LevelUpInterstitialDialog.InterstitialRewardType.PrizeBox;
                LanguageStringIdentifier description = LanguageStringIdentifier.INBOX_PROGRESS_PRIZE;
                CharacterDefines.Type character = CharacterDefines.Type.None;
                string characterName = null;
                UnlockableFeature feature = null;
                if (reward.m_rewardType == RewardType.Feature)
                {
                    type = LevelUpInterstitialDialog.InterstitialRewardType.Feature;
                    // When no feature is found for level + 1, the generic feature text is used and
                    // the interstitial gets no target page.
                    FeatureUnlockManager.Instance.GetFeatureUnlockForLevel(level + 1, out feature);
                    description = feature != null ? feature.m_localisationId : LanguageStringIdentifier.PROGRESS_REWARD_FEATURE;
                }
                else if (reward.m_rewardType == RewardType.CharacterAvailability)
                {
                    type = LevelUpInterstitialDialog.InterstitialRewardType.Character;
                    description = LanguageStringIdentifier.LABEL_CHARACTER_AVAILABLE_TO_BUY;
                    // Enum.Parse throws unless the reward identifier names a character type.
                    character = (CharacterDefines.Type)System.Enum.Parse(typeof(CharacterDefines.Type), reward.m_rewardIdentifier);
                    characterName = HLLanguage.Strings.GetString(CharacterDefines.GetLocalisedName(character));
                }
                else if (reward.m_rewardType == RewardType.PrizeBox)
                {
                    // Only prize boxes reach the inbox, with the identifier as the item and the
                    // quantity cast to int.
                    MonoSingleton<Inventory.InboxManager>.Instance.AddItem(LanguageStringIdentifier.INBOX_PROGRESS_TITLE, HLLanguage.Strings.GetString(description), reward.m_rewardIdentifier, (int)reward.m_rewardQuantity, writer);
                }
                // Every reward queues exactly one entry, whatever its type; only a found feature
                // supplies a show-me page.
                m_interstitials.Add(new LevelUpInterstitialDialog.IntersititialRewardDisplayInfo(type, level + 1, reward.m_name, reward.m_rewardIdentifier,
                    characterName, HLLanguage.Strings.GetString(LanguageStringIdentifier.LEVEL_UP_TITLE),
                    HLLanguage.Strings.GetString(description), character, feature != null ? feature.m_showMeTargetPage : MenuPageIdentifier.None, reward.m_rewardImage));
            }
        }

        /// <summary>
        /// Enqueues the entries in award order, then empties the list, so each one is shown once. A
        /// second call with nothing new queued enqueues nothing.
        /// </summary>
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
