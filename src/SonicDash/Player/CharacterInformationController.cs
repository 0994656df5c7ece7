/*
 * The registry of the characters' information: every TeamSwapCharacterInformation below this
 * object, found by the character it describes.
 */
using SonicDash.Constants;
using SonicDash.Player.Components;

namespace SonicDash.Player
{
    public class CharacterInformationController : MonoSingleton<CharacterInformationController>
    {
        private TeamSwapCharacterInformation[] m_characters = new TeamSwapCharacterInformation[0];

        protected override void Awake()
        {
            base.Awake();
            m_characters = GetComponentsInChildren<TeamSwapCharacterInformation>(true);
        }

        public TeamSwapCharacterInformation GetTeamSwapCharacterInformation(CharacterDefines.Type character)
        {
            return System.Array.Find(m_characters, information => information.m_character == character);
        }
    }
}
