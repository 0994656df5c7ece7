/*
 * The character select page: the team as saved, and the info panel of the character selected on
 * it (CharacterSelectedInfo), refreshed when the page shows and after a purchase or upgrade. An
 * owned character selected can be put in the team.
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

        /// <summary>
        /// Puts the selected character in the team: in the first empty slot, else in place of the
        /// last one. A character not owned stays out.
        /// </summary>
        public void PutInTeam()
        {
            CharacterDefines.Type selected = CharacterSelectedInfo.Instance.Type;
            if (!CharacterUnLocks.Instance.GetIsUnlocked(selected))
            {
                UnityEngine.Debug.Log("CharacterSelectPage: " + selected + " is locked");
                return;
            }
            CharacterDefines.Type[] team = new CharacterDefines.Type[PlayerState.NumCharacterSlots];
            int target = team.Length - 1;
            for (int slot = team.Length - 1; slot >= 0; --slot)
            {
                team[slot] = PlayerState.Instance.GetCharacterSlot(slot);
                if (team[slot] == selected)
                {
                    return;
                }
                if (team[slot] == CharacterDefines.Type.None)
                {
                    target = slot;
                }
            }
            team[target] = selected;
            using (PlayerStateWriter writer = new PlayerStateWriter("Team " + selected))
            {
                writer.PlayerState.SetCharacterSlots(team);
            }
            TeamSwapInformation.UpdateTeam(target, selected);
            foreach (CharacterSlotSpecificContent slot in GetComponentsInChildren<CharacterSlotSpecificContent>(true))
            {
                slot.Refresh();
            }
        }
    }
}
