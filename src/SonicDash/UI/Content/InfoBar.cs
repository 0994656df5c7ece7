/*
 * Shows a timed info bar when a mission or event completes. Each handler passes its text to
 * ShowMissionInfoBar, which activates the listed objects, plays their on animations and starts a
 * countdown. Update counts the timer down and calls HideMissionInfoBar at zero, which plays the
 * off animations but leaves the objects active. ShowAtStartOfRun sets which objects are visible
 * for a new run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SonicDash.Gameplay;
using SonicDash.Missions;

namespace SonicDash.UI.Content
{
	public class InfoBar : MonoSingleton<InfoBar>
	{
        [SerializeField]
        Text m_missionNameText = null;

        [Serializable]
        public class TransitionAnimation
        {
            public GameObject m_object;
            public AnimationClip m_infoBarOnAnim;
            public AnimationClip m_infoBarOffAnim;
            public bool m_showAtStartOfRun;
        }

        [SerializeField]
        TransitionAnimation[] m_animList;

        /// <summary>
        /// Seconds left before the bar hides itself; 0 means no countdown is running.
        /// </summary>
        float m_timer = 0f;

        [SerializeField] 
        float m_infoBarDisplayTime = 5f;

        //------------------------------
        void Start()
	    {
            HLEventDispatch.RegisterInterest("ShowMissionCompleted", this);
            HLEventDispatch.RegisterInterest("ShowEventCompleted", this);
	    }
        //----------------------------
        void Update()
        {
            if (m_timer > 0f)
            {
                m_timer -= Time.deltaTime;

                // Example: with a 5 second display time, the bar hides on the first frame after
                // about 5 seconds of deltaTime have been subtracted.
                if (m_timer <= 0f)
                {
                    HideMissionInfoBar();
                }
            }
        }
        //----------------------
        public void ShowAtStartOfRun()
        {
            for(int i = 0; i < m_animList.Length;i++)
            {
                if (m_animList[i].m_object != null)
                {
                    // Each object's visibility comes from its own m_showAtStartOfRun flag; the
                    // hide that follows stops any countdown and plays the off animations.
                    m_animList[i].m_object.SetActive(m_animList[i].m_showAtStartOfRun);
                }
            }

            HideMissionInfoBar();
        }
        //----------------------
        void ShowMissionInfoBar(string name)
        {
            // Showing again while the bar is visible restarts the full countdown rather than
            // adding to it.
            m_timer = m_infoBarDisplayTime;

            for (int i = 0; i < m_animList.Length; i++)
            {
                if (m_animList[i].m_object != null)
                {
                    m_animList[i].m_object.SetActive(true);
                    Animator animator = m_animList[i].m_object.GetComponent<Animator>();

                    if (animator != null && m_animList[i].m_infoBarOnAnim != null)
                    {
                        animator.Play(m_animList[i].m_infoBarOnAnim.name);
                    }
                }
            }

            if (m_missionNameText != null)
            {
                m_missionNameText.text = name;
            }
        }
        //-------------------------
        void HideMissionInfoBar()
        {
            m_timer = 0f;

            for (int i = 0; i < m_animList.Length; i++)
            {
                if (m_animList[i].m_object != null)
                {
                    Animator animator = m_animList[i].m_object.GetComponent<Animator>();

                    if (animator != null && m_animList[i].m_infoBarOffAnim != null)
                    {
                        // Layer -1 with time 0 restarts the off clip from its beginning even if it
                        // is already playing.
                        animator.Play(m_animList[i].m_infoBarOffAnim.name, -1, 0.0f);
                    }
                }
            }
        }
        //-------------------------
        void Event_ShowMissionCompleted(Mission mission)
        {
            ShowMissionInfoBar(mission.Description);
        }
        //-------------------------
        void Event_ShowEventCompleted(string displayText)
        {
            ShowMissionInfoBar(displayText);
        }
    }
}
