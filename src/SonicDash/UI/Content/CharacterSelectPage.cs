/*
 * The character select page: the team as saved, and the info panel of the character selected on
 * it (CharacterSelectedInfo), refreshed when the page shows and after a purchase or upgrade.
 */
using SonicDash.Constants;
using SonicDash.Inventory;

namespace SonicDash.UI.Content
{
    public class CharacterSelectPage : MenuPage
    {
        public static CharacterSelectPage Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public override void Show(object parameters)
        {
            base.Show(parameters);
            UpdateCharacterSelected();
        }

        public CharacterDefines.Type GetCharacterInSlot(int slot)
        {
            return PlayerState.Instance.GetCharacterSlot(slot);
        }

        /// <summary>
        /// Shows the selected character's info again, with its current level and costs.
        /// </summary>
        public void UpdateCharacterSelected()
        {
            CharacterSelectedInfo.Instance.SelectedCharacter(CharacterSelectedInfo.Instance.Type);
        }

        /// <summary>
        /// Buys the selected character's next ability level and shows its info again.
        /// </summary>
        public void UpgradeAbilityLevel()
        {
            CharacterAbilityLevels.Instance.Upgrade(CharacterSelectedInfo.Instance.Type);
            UpdateCharacterSelected();
        }
    }
}
