/*
 * One character's entry on the character select page: tapping it selects the character for the
 * info panel (CharacterSelectedInfo) and opens the character's info dialog.
 */
using SonicDash.Constants;
using UnityEngine;

namespace SonicDash.UI.Content
{
    public class CharacterSelectButton : MonoBehaviour
    {
        [SerializeField]
        private CharacterDefines.Type m_character;

        public void Select()
        {
            CharacterSelectedInfo.Instance.SelectedCharacter(m_character);
            DialogSystem.Instance.ShowPage(DialogPageIdentifier.character_select_info);
        }
    }
}
