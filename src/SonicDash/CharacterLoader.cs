/*
 * Chooses the team for the next run, from the player's character slots or from an event's
 * special line-up, and loads it into the Team. The middle slot (1) holds the team's leader, who
 * starts the run; the others follow in slot order, and empty slots are skipped.
 */
using System.Collections.Generic;
using SonicDash.Constants;
using SonicDash.Player;

namespace SonicDash
{
    public class CharacterLoader : MonoSingleton<CharacterLoader>
    {
        private static readonly int[] s_runOrder = { 1, 0, 2 };

        private CharacterDefines.Type[] m_specialLineUp = new CharacterDefines.Type[PlayerState.NumCharacterSlots];
        private CharacterDefines.Type[] m_pendingLineUp = new CharacterDefines.Type[PlayerState.NumCharacterSlots];
        private int m_loadedTeamSize;

        public bool SpecialLineUp { get; private set; }

        public int[] GetSpecialSetupSlots
        {
            get { return System.Array.ConvertAll(m_specialLineUp, character => (int)character); }
        }

        public void SetRegularCharacterLineUp()
        {
            SpecialLineUp = false;
        }

        public void SetSpecialCharacterLineUp(CharacterDefines.Type[] lineUp)
        {
            SpecialLineUp = true;
            System.Array.Copy(lineUp, m_specialLineUp, PlayerState.NumCharacterSlots);
        }

        /// <summary>
        /// Takes the line-up chosen for the next run (special or the player's slots) as the pending team.
        /// </summary>
        public void SetupDefault()
        {
            for (int slot = 0; slot < PlayerState.NumCharacterSlots; ++slot)
            {
                m_pendingLineUp[slot] = SpecialLineUp ? m_specialLineUp[slot] : PlayerState.Instance.GetCharacterSlot(slot);
            }
        }

        // The tutorial's team: Sonic alone.
        public void SetupFTUETeam()
        {
            using (PlayerStateWriter writer = new PlayerStateWriter("FTUE team"))
            {
                writer.PlayerState.SetCharacterSlots(new CharacterDefines.Type[] { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None });
            }
            SetRegularCharacterLineUp();
            SetupDefault();
        }

        public int PendingTeamSize()
        {
            return RunOrder(m_pendingLineUp).Count;
        }

        public int LoadedTeamSize()
        {
            return m_loadedTeamSize;
        }

        public void PerformCharacterLoading()
        {
            List<CharacterDefines.Type> team = RunOrder(m_pendingLineUp);
            m_loadedTeamSize = team.Count;
            MonoSingleton<Team>.Instance.SetLineUp(team.ToArray());
        }

        private static List<CharacterDefines.Type> RunOrder(CharacterDefines.Type[] lineUp)
        {
            List<CharacterDefines.Type> team = new List<CharacterDefines.Type>();
            foreach (int slot in s_runOrder)
            {
                if (lineUp[slot] != CharacterDefines.Type.None)
                {
                    team.Add(lineUp[slot]);
                }
            }
            return team;
        }
    }
}
