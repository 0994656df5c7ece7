/*
 * Plays the mission panels at the start of a run and may then open the friend-score overlay.
 * ShowMissions picks a layout from the mission manager and starts paired ShowMission and
 * HideMission coroutines, plus a delayed red star rings panel. m_activeMissions counts panels
 * whose start animation has played and not yet left; when it returns to 0 and Close has not been
 * called, ActivateFriendScoreOverlay is scheduled. HideMissions clears the flag both coroutines
 * check and deactivates every panel.
 */
using System;
using UnityEngine;
using System.Collections;
using SonicDash.Missions;

namespace SonicDash.UI.Content
{
	public class IngameMission : MonoBehaviour
	{
        [Serializable]
        public class MissionDetails
        {
            [SerializeField]
            public GameObject m_mission;
            [SerializeField]
            public AnimationClip m_startAnim;
            [SerializeField]
            public AnimationClip m_leaveAnim;
        }

        [SerializeField]
        public MissionDetails m_singleMission;

        [SerializeField]
        public MissionDetails m_leftMission;

        [SerializeField]
        public MissionDetails m_rightMission;

        [SerializeField]
        public MissionDetails m_redStarRings;

        bool m_showMissions;

        /// <summary>
        /// Incremented in ShowMission only for panels with a start animation, and decremented in
        /// HideMission only after a leave animation ends.
        /// </summary>
        int m_activeMissions;
        bool m_closing;

        [SerializeField]
        private float m_timeBetweenPanels = 1f;

        [SerializeField]
        private float m_timePanelsOnScreen = 3f;

        [SerializeField]
        private bool m_showRSRRemaining = true;

        //========================================
        // PUBLIC METHODS
        //========================================

        public void ShowMissions()
        {
            m_showMissions = true;
            m_closing = false;
            m_activeMissions = 0;

            MissionDetails firstMission  = m_singleMission;
            MissionDetails secondMission = m_leftMission;
            MissionDetails thirdMission  = m_rightMission;

            // Don't do layout for missions unless there are missions to display
            if(MonoSingleton<MissionManager>.Instance.GetCurrentMission(true) == null){
                secondMission = null;
            }
            if(MonoSingleton<MissionManager>.Instance.GetCurrentMission(false) == null){
                thirdMission = null;
            }

            // We ignore single mission and lay out both missions when there are both left and right missions
            if(secondMission != null && thirdMission != null){
                firstMission = null;
            }

            if (secondMission != null || thirdMission != null || firstMission != null)
            {
                if (firstMission != null)
                {
                    StartCoroutine(ShowMission(firstMission, null));
                    StartCoroutine(HideMission(firstMission, null));

                    if (m_showRSRRemaining)
                    {
                        // With one panel, the red star rings panel follows a full
                        // m_timeBetweenPanels later; with two panels it appears halfway between
                        // them.
                        Invoke("ActivateRedStarRingsOverlay", m_timeBetweenPanels);
                    }
                }
                else
                {
                    // Randomise the missions display as there is no prefererence for this type
                    if (UnityEngine.Random.value < 0.5f || thirdMission == null)
                    {
                        // The left slot leads on a coin flip, and whenever there is no right
                        // mission. The other slot shows m_timeBetweenPanels later, even when the
                        // leading slot is null.
                        StartCoroutine(ShowMission(secondMission, thirdMission));
                        StartCoroutine(HideMission(secondMission, thirdMission));
                    } 
                    else 
                    {
                        StartCoroutine(ShowMission(thirdMission, secondMission));
                        StartCoroutine(HideMission(thirdMission, secondMission));
                    }

                    if (m_showRSRRemaining)
                    {
                        Invoke("ActivateRedStarRingsOverlay", m_timeBetweenPanels * 0.5f);
                    }
                }

                if (m_showRSRRemaining && m_redStarRings != null)
                {
                    // The red star rings hide starts now, so its on-screen timer runs from this
                    // moment even though its show is delayed.
                    StartCoroutine(HideMission(m_redStarRings, null));
                }
                    
                // StartCoroutine runs ShowMission up to its first yield at once, so the first
                // panel is already counted here; this fires only when nothing with a start
                // animation was shown. Example: a single mission with a start animation leaves the
                // count at 1, so the overlay waits for HideMission.
                if(m_activeMissions == 0 && !m_closing){
                    Invoke("ActivateFriendScoreOverlay", 1.0f);
                }
            }
        }

        public void Close()
        {
            // Stops later count checks from scheduling the friend-score overlay.
            m_closing = true;
        }

        /// <summary>
        /// Called by name through Invoke, so renaming it breaks those calls without a compile
        /// error.
        /// </summary>
        void ActivateFriendScoreOverlay()
        {
            // Show friend score if it's unlocked yet
            if( MonoSingleton<FTUE.FTUEManager>.Instance.IsPhaseComplete( FTUE.FTUEManager.Phase.FTUE_Run_With_Second_Character ) ) {
		        OverlaySystem.Instance.ShowPage( OverlayPageIdentifier.ingame_friend_score );
            }
        }

        void ActivateRedStarRingsOverlay()
        {
            if (m_redStarRings != null)
            {
                StartCoroutine(ShowMission(m_redStarRings, null));
            }
        }

        public void HideMissions()
        {
            m_showMissions = false;

            if (m_singleMission != null)
            {
                m_singleMission.m_mission.SetActive(false);
            }

            if (m_leftMission != null)
            {
                m_leftMission.m_mission.SetActive(false);
            }

            if (m_rightMission != null)
            {
                m_rightMission.m_mission.SetActive(false);
            }

            if (m_redStarRings != null)
            {
                m_redStarRings.m_mission.SetActive(false);
            }
        }

        //========================================
        // COROUTINES
        //========================================
        public IEnumerator ShowMission(MissionDetails mission, MissionDetails nextMission)
        {
            if (m_showMissions)
            {
                if (mission != null)
                {
                    mission.m_mission.SetActive(true);

                    if (mission.m_startAnim != null)
                    {
                        var box = mission.m_mission.GetComponent<MissionBox>();
                        if (box != null)
                            box.Refresh(true);

                        var missionAnimation = mission.m_mission.GetComponent<Animator>();
                        // The Animator is used directly, so any panel with a start animation must
                        // carry one.
                        missionAnimation.Play(mission.m_startAnim.name, 0, 0.0f);

                        m_activeMissions++;
                    }
                }

                if (nextMission != null)
                {
                    yield return new WaitForSeconds(m_timeBetweenPanels);
                    StartCoroutine(ShowMission(nextMission, null));
                }
            }
        }

        //----------------------
        public IEnumerator HideMission(MissionDetails mission, MissionDetails nextMission)
        {
            if (nextMission != null)
            {
                StartCoroutine(HideMission(nextMission, null));
            }

            if (mission != null)
            {
                if (m_showMissions)
                {
                    yield return new WaitForSeconds(m_timePanelsOnScreen);

                    if (mission.m_leaveAnim != null)
                    {
                        Animator missionAnimator = mission.m_mission.GetComponent<Animator>();
                        missionAnimator.Play(mission.m_leaveAnim.name, 0, 0.0f);
                        float length = mission.m_leaveAnim.length;
                        yield return new WaitForSeconds(length);

                        m_activeMissions--;
                    }
                }

                mission.m_mission.SetActive(false);
            }

            // Runs at the end of every HideMission, including chained and red star ring ones, so
            // the overlay is scheduled once the last counted panel has left. Example: if a single
            // mission with a 0.5 second leave clip is the only counted panel, the count reaches 0
            // after 3.5 seconds and the overlay opens about 1 second later.
            if(m_activeMissions == 0 && !m_closing){
                Invoke("ActivateFriendScoreOverlay", 1.0f);
            }
        }

        //----------------------
    }
}
