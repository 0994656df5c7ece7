/*
 * Shows the last active event's panel for a set time. ShowEvents starts ShowEvent and HideEvent
 * together, so the panel appears at once and HideEvent's wait begins in the same moment. The
 * m_showEvents flag, set there and cleared by HideEvents, gates both coroutines. Each coroutine
 * can chain a second panel, whose show comes m_timeBetweenPanels later.
 */
using System;
using UnityEngine;
using System.Collections;
using SonicDash.Events;

namespace SonicDash.UI.Content
{
    public class IngameEvent : MonoBehaviour
    {
        [Serializable]
        public class EventDetails
        {
            [SerializeField]
            public GameObject m_event;
            [SerializeField]
            public AnimationClip m_startAnim;
            [SerializeField]
            public AnimationClip m_leaveAnim;
        }

        [SerializeField]
        public EventDetails m_singleEvent;

        bool m_showEvents;

        [SerializeField]
        private float m_timeBetweenPanels = 1f;

        [SerializeField]
        private float m_timePanelsOnScreen = 3f;

        //---------------------------
        public string EventName
        {
            get
            {
                if (MonoSingleton<EventsController>.Instance != null && MonoSingleton<EventsController>.Instance.LastActiveEvent != null)
                {
                    return MonoSingleton<EventsController>.Instance.LastActiveEvent.Title;
                }

                // Returns an empty string when there is no controller or no last active event.
                return string.Empty;
            }
            private set
            { }
        }

        //--------------------------
        public void ShowEvents()
        {
            m_showEvents = true;

            EventDetails currentMission = m_singleEvent;

            if (currentMission != null)
            {
                StartCoroutine(ShowEvent(currentMission, null));
                StartCoroutine(HideEvent(currentMission, null));
            }
        }

        //--------------------------
        public void HideEvents()
        {
            m_showEvents = false;

            if (m_singleEvent != null)
            {
                m_singleEvent.m_event.SetActive(false);
            }
        }

        //--------------------------
        public IEnumerator ShowEvent(EventDetails thisEvent, EventDetails nextEvent)
        {
            if (m_showEvents)
            {
                if (thisEvent != null)
                {
                    if (thisEvent.m_event != null)
                    {
                        thisEvent.m_event.SetActive(true);

                        if (thisEvent.m_startAnim != null)
                        {
                            Animator eventAnimation = thisEvent.m_event.GetComponent<Animator>();
                            if (eventAnimation != null)
                            {
                                eventAnimation.Play(thisEvent.m_startAnim.name, 0, 0.0f);
                            }
                        }
                    }
                }

                if (nextEvent != null)
                {
                    // Only the show of a chained panel is delayed. HideEvent starts its hide at
                    // once, so the chained panel gets m_timeBetweenPanels less time on screen.
                    yield return new WaitForSeconds(m_timeBetweenPanels);
                    StartCoroutine(ShowEvent(nextEvent, null));
                }
            }
        }

        //----------------------
        public IEnumerator HideEvent(EventDetails thisEvent, EventDetails nextEvent)
        {
            // The chained panel's hide starts immediately and runs alongside this one.
            if (nextEvent != null)
            {
                StartCoroutine(HideEvent(nextEvent, null));
            }

            if (thisEvent != null)
            {
                // The flag is read only before the wait, so a hide that is already waiting still
                // plays the leave animation after HideEvents. If the flag is false at the start,
                // the panel is deactivated at once.
                if (m_showEvents)
                {
                    yield return new WaitForSeconds(m_timePanelsOnScreen);

                    if (thisEvent.m_leaveAnim != null)
                    {
                        Animator eventAnimator = thisEvent.m_event.GetComponent<Animator>();

                        if (eventAnimator != null)
                        {
                            eventAnimator.Play(thisEvent.m_leaveAnim.name, 0, 0.0f);
                        }

                        // Waits for the clip length so the panel stays active until the leave
                        // animation ends. Example: 3 seconds on screen plus a 0.5 second clip
                        // deactivates the panel 3.5 seconds after ShowEvents.
                        float length = thisEvent.m_leaveAnim.length;
                        yield return new WaitForSeconds(length);
                    }
                }

                if (thisEvent.m_event != null)
                {
                    thisEvent.m_event.SetActive(false);
                }
            }
        }
    }
}
