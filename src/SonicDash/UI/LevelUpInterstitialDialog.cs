/*
 * The dialog shown after a level-up, one per reward of the new level (a character, a feature, a
 * better multiplier, a prize box, a combo upgrade). It is shown with the reward's display info,
 * whose texts it offers as bound properties. Continuing closes it; a feature reward then leads to
 * the feature's menu page.
 */
using SonicDash.Constants;
using UnityEngine;

namespace SonicDash.UI
{
    public class LevelUpInterstitialDialog : DialogPage
    {
        public enum InterstitialRewardType
        {
            Character,
            Feature,
            MultiplierUpgrade,
            PrizeBox,
            Combo,
        }

        public class IntersititialRewardDisplayInfo
        {
            public InterstitialRewardType m_type;
            public int m_level;
            public string m_value;
            public string m_box;
            public string m_characterName;
            public string m_title;
            public string m_description;
            public CharacterDefines.Type m_character;
            public MenuPageIdentifier m_featurePage;
            public Sprite m_icon;

            public IntersititialRewardDisplayInfo(InterstitialRewardType type, int level, string value, string box, string characterName, string title, string description, CharacterDefines.Type character, MenuPageIdentifier featurePage, Sprite icon)
            {
                m_type = type;
                m_level = level;
                m_value = value;
                m_box = box;
                m_characterName = characterName;
                m_title = title;
                m_description = description;
                m_character = character;
                m_featurePage = featurePage;
                m_icon = icon;
            }
        }

        public IntersititialRewardDisplayInfo Info { get; private set; }

        public string Title
        {
            get { return Info != null ? Info.m_title : string.Empty; }
        }

        public string Description
        {
            get { return Info != null ? Info.m_description : string.Empty; }
        }

        public string Value
        {
            get { return Info != null ? Info.m_value : string.Empty; }
        }

        public override void Show(object parameters)
        {
            base.Show(parameters);
            Info = parameters as IntersititialRewardDisplayInfo;
        }

        public void Continue()
        {
            Close();
            if (Info != null && Info.m_type == InterstitialRewardType.Feature && Info.m_featurePage != MenuPageIdentifier.None)
            {
                MenuSystem.Instance.MoveToPage(Info.m_featurePage);
            }
        }
    }
}
