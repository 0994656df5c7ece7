/*
 * Keeps a list of interstitial trigger controllers and, each time event data, event definitions or
 * an opened menu page is reported, picks which one may show its dialog. Controllers join through
 * RegisterDialogTriggers. CheckDialogTriggers sorts the live events by descending priority, walks
 * the ones that have started, finds the controller whose dialog id matches the event's content id,
 * and grants permission to the first that can show. Matching controllers checked before that one
 * are denied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SonicDash.Events;
using SonicDash.UI;

public class InterstitialTriggerManager : MonoSingleton<InterstitialTriggerManager>
{
    List<InterstitialTriggerController> m_interstitialTriggers;

    protected override void Awake()
    {
        base.Awake();

        m_interstitialTriggers = new List<InterstitialTriggerController>();
        // The three event-data messages are registered at Lowest priority, while the page-opened
        // message uses the default.
        HLEventDispatch.RegisterInterest("EventDataUpdated", this, HLEventDispatch.Priority.Lowest);
        HLEventDispatch.RegisterInterest("EventDefinitionsUpdated", this, HLEventDispatch.Priority.Lowest);
        HLEventDispatch.RegisterInterest("EventDataUpToDate", this, HLEventDispatch.Priority.Lowest);
        HLEventDispatch.RegisterInterest("MenuSystemPageOpened", this);
    }

    public void CheckDialogTriggers()
    {
        List<SonicDash.Events.Event> liveEvents = EventsController.Instance.GetEventListWithInterstitial();
        if (liveEvents != null)
        {
            // Comparing y to x gives descending order, so priorities 1, 5, 3 are checked as 5, 3,
            // 1.
            liveEvents.Sort(delegate(SonicDash.Events.Event x, SonicDash.Events.Event y)
            {
                return y.Def.Priority.CompareTo(x.Def.Priority);
            });

            for (int eventIndex = 0; eventIndex < liveEvents.Count; eventIndex++)
            {
                if (liveEvents[eventIndex].HasStarted())
                {
                    string currentEventId = liveEvents[eventIndex].Def.ContentId;

                    InterstitialTriggerController currentInterstitialController = GetInterstitialTriggerControllerFromId(currentEventId);

                    if (currentInterstitialController != null)
                    {
                        if (currentInterstitialController.CanShow())
                        {
                            currentInterstitialController.SetPermissionToShow(true);
                            currentInterstitialController.SetEventInstance(liveEvents[eventIndex]);
                            // Stopping here grants at most one controller per check; controllers
                            // for later events keep whatever permission they had.
                            break;
                        }
                        else
                        {
                            currentInterstitialController.SetPermissionToShow(false);
                        }
                    }
                }
            }
        }
    }

    InterstitialTriggerController GetInterstitialTriggerControllerFromId(string contentId)
    {
        // Find returns null when no controller matches; if two share a dialog id, only the first
        // registered is ever used.
        InterstitialTriggerController foundController = m_interstitialTriggers.Find(tempController => tempController.m_dialogId == contentId);
        return foundController;
    }

    public void RegisterDialogTriggers(InterstitialTriggerController triggerController)
    {
        // A call made before Awake creates the list is ignored, and a controller already in the
        // list is not added twice.
        if (triggerController != null && m_interstitialTriggers != null && !m_interstitialTriggers.Contains(triggerController))
        {
            m_interstitialTriggers.Add(triggerController);
        }
    }

    void Event_EventDataUpdated(CTNetTypes.EventDataResponse response)
    {
        CheckDialogTriggers();
    }

    void Event_EventDefinitionsUpdated()
    {
        CheckDialogTriggers();
    }

    void Event_EventDataUpToDate()
    {
        CheckDialogTriggers();
    }

    void Event_MenuSystemPageOpened(MenuPage thePage)
    {
        CheckDialogTriggers();
    }
}
