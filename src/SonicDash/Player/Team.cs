/*
 * The running team: up to three characters in line-up slots, of which the current one runs the
 * track while the others wait. In a tunnel (StartTeamSwap) the team-mates arrive beside the runner
 * and a swipe left or right hands the run to the one on that side (TeamSwapCharacterSelected);
 * leaving the tunnel ends the swap (EndTeamSwap).
 */
using SonicDash.Cameras;
using SonicDash.Constants;
using SonicDash.Track;
using UnityEngine;

namespace SonicDash.Player
{
    public class Team : MonoSingleton<Team>
    {
        private const int MaxTeamSize = 3;

        // Every playable character's object; the line-up picks from these by type.
        [SerializeField] private Character[] m_characters;

        private readonly Character[] m_lineUp = new Character[MaxTeamSize];
        private int m_currentSlot;
        private bool m_swapping;
        private bool m_swapSelected;

        public Character CurrentCharacter
        {
            get { return m_lineUp[m_currentSlot]; }
        }

        public CharacterDefines.Type CurrentCharacterType
        {
            get { return CurrentCharacter != null ? CurrentCharacter.GetCharacterType() : CharacterDefines.Type.None; }
        }

        public CharacterDefines.Type GetCharacterType(int slot)
        {
            return m_lineUp[slot] != null ? m_lineUp[slot].GetCharacterType() : CharacterDefines.Type.None;
        }

        // The current runner keeps the middle lane; the next team-mates in slot order follow on the
        // left and on the right.
        public TrackPiece.Lane getStartLane(CharacterDefines.Type character)
        {
            for (int slot = 0; slot < MaxTeamSize; ++slot)
            {
                if (m_lineUp[slot] != null && m_lineUp[slot].GetCharacterType() == character && slot != m_currentSlot)
                {
                    return (slot - m_currentSlot + MaxTeamSize) % MaxTeamSize == 1 ? TrackPiece.Lane.Left : TrackPiece.Lane.Right;
                }
            }

            return TrackPiece.Lane.Middle;
        }

        // Fills the slots, in running order, with the characters of the given types (CharacterLoader).
        public void SetLineUp(CharacterDefines.Type[] lineUp)
        {
            for (int slot = 0; slot < MaxTeamSize; ++slot)
            {
                m_lineUp[slot] = slot < lineUp.Length ? FindCharacter(lineUp[slot]) : null;
            }

            m_currentSlot = 0;

            for (int i = 0; i < m_characters.Length; ++i)
            {
                bool inTeam = System.Array.IndexOf(m_lineUp, m_characters[i]) >= 0;
                m_characters[i].gameObject.SetActive(inTeam);
                if (inTeam)
                {
                    m_characters[i].Initialise();
                }
            }
        }

        // Stops the runner while the next zone loads (asked by the team swap's animation); the
        // runner goes on once it is in.
        public void FreezeGame()
        {
            if (CurrentCharacter != null)
            {
                CurrentCharacter.MainTrackMovementController.Enabled = false;
            }
            HLEventDispatch.GenerateEvent(EventNames.ChangeZone);
            StartCoroutine(UnfreezeGameWhenLoaded());
        }

        private System.Collections.IEnumerator UnfreezeGameWhenLoaded()
        {
            while (TracksManager.Instance.IsLoading)
            {
                yield return null;
            }
            if (CurrentCharacter != null)
            {
                CurrentCharacter.MainTrackMovementController.Enabled = true;
            }
        }

        private void Start()
        {
            HLEventDispatch.RegisterInterest("StartRunning", this, HLEventDispatch.Priority.Highest);
            HLEventDispatch.RegisterInterest("EndRunning", this);
            HLEventDispatch.RegisterInterest("StartTeamSwap", this);
            HLEventDispatch.RegisterInterest("EnterTunnel", this);
            HLEventDispatch.RegisterInterest("ExitTunnel", this);
        }

        private void OnDestroy()
        {
            HLEventDispatch.UnregisterAllInterests(this);
        }

        private void Update()
        {
            if (!m_swapping || m_swapSelected)
            {
                return;
            }

            if (SimpleGestureMonitor.Instance.SwipeLeftDetected())
            {
                SelectCharacterInLane(TrackPiece.Lane.Left);
            }
            else if (SimpleGestureMonitor.Instance.SwipeRightDetected())
            {
                SelectCharacterInLane(TrackPiece.Lane.Right);
            }
        }

        private Character FindCharacter(CharacterDefines.Type type)
        {
            for (int i = 0; i < m_characters.Length; ++i)
            {
                if (m_characters[i].GetCharacterType() == type)
                {
                    return m_characters[i];
                }
            }

            return null;
        }

        private void Event_StartRunning()
        {
            m_currentSlot = 0;
            m_swapping = false;

            for (int slot = 0; slot < MaxTeamSize; ++slot)
            {
                if (m_lineUp[slot] != null)
                {
                    m_lineUp[slot].SetActive(false);
                    if (BonusReviveController.Instance != null)
                    {
                        BonusReviveController.Instance.Reset(m_lineUp[slot].GetCharacterType());
                    }
                }
            }

            Track.Track mainTrack = TracksManager.Instance.GetTrack(Track.Track.Type.Main);
            Vector3 start = mainTrack.m_segments[0].GetPiece(TrackPiece.Lane.Middle).Spline.GetKnotTransform(0).Location;
            CurrentCharacter.StartRunning(mainTrack, TrackPiece.Lane.Middle, start);
        }

        private void Event_EndRunning(PlayerStateWriter writer, string reason)
        {
            m_swapping = false;

            for (int slot = 0; slot < MaxTeamSize; ++slot)
            {
                if (m_lineUp[slot] != null)
                {
                    m_lineUp[slot].EnableInput = false;
                    // The run is over: nobody runs on behind the menus.
                    m_lineUp[slot].MainTrackMovementController.Enabled = false;
                }
            }
        }

        // The runner plays its tunnel animation, the team swap's, which loads the next zone.
        private void Event_EnterTunnel()
        {
            CurrentCharacter.AnimationController.EnterTunnel();
        }

        // The team-mates join the runner, who is moved to the middle lane.
        private void Event_StartTeamSwap()
        {
            if (CurrentCharacter == null)
            {
                return;
            }

            m_swapping = true;
            m_swapSelected = m_lineUp[1] == null;
            if (m_swapSelected)
            {
                return;
            }

            CameraStateMachine.Instance.SetState(CameraStates.TeamSwapping);

            for (int slot = 0; slot < MaxTeamSize; ++slot)
            {
                if (m_lineUp[slot] != null)
                {
                    m_lineUp[slot].StartTeamSwap(getStartLane(m_lineUp[slot].GetCharacterType()));
                }
            }
        }

        private void SelectCharacterInLane(TrackPiece.Lane lane)
        {
            for (int slot = 0; slot < MaxTeamSize; ++slot)
            {
                if (m_lineUp[slot] != null && slot != m_currentSlot && getStartLane(m_lineUp[slot].GetCharacterType()) == lane)
                {
                    Character previous = CurrentCharacter;
                    m_currentSlot = slot;
                    m_swapSelected = true;

                    CurrentCharacter.TakeOver(previous);
                    CurrentCharacter.EnableInput = false;
                    CurrentCharacter.SwapController.Activate();
                    previous.SwapController.StartLeaving();

                    HLEventDispatch.GenerateEvent("TeamSwapCharacterSelected");
                    return;
                }
            }
        }

        // Out of the tunnel the team-mates drop back and the runner carries on.
        private void Event_ExitTunnel()
        {
            if (!m_swapping)
            {
                return;
            }

            m_swapping = false;

            for (int slot = 0; slot < MaxTeamSize; ++slot)
            {
                if (m_lineUp[slot] != null && slot != m_currentSlot && !m_lineUp[slot].Hibernate)
                {
                    m_lineUp[slot].SwapController.StartLeaving();
                }
            }

            CurrentCharacter.MainTrackMovementController.Enabled = true;
            CurrentCharacter.EnableInput = true;
            CameraStateMachine.Instance.SetState(CameraStates.Following);
            HLEventDispatch.GenerateEvent("EndTeamSwap");
        }
    }
}
