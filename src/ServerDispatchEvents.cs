/*
 * Tracks the server's event list and the player's event rank, updating them from login and
 * keep-alive responses. A stored events hash decides whether a refresh is needed. A matching hash
 * only announces that the data is current; otherwise a coroutine fetch runs, and GetEventsCallback
 * filters the result into EventDefinitions and stores the new hash. Entering an event and fetching
 * per-event data also run as coroutines, and their callbacks broadcast results through
 * HLEventDispatch instead of returning them. Rank, hash and the reported goal total are saved and
 * restored through the property-store events, and goals counted locally are folded into that total
 * when event data is requested.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CTNetTypes;
using SonicDash;
using SonicDash.Events;

public class ServerDispatchEvents : MonoSingleton<ServerDispatchEvents>
{
    /// <summary>
    /// Keys used by both property-store handlers; if one is renamed, values saved under the old key
    /// are no longer found on load.
    /// </summary>
    const string SaveProperty_PlayerRank   = "ServerDispatchEvents_PlayerRank";
	const string SaveProperty_EventsHash   = "ServerDispatchEvents_EventsHash";
	const string SaveProperty_GoalsReached = "ServerDispatchEvents_GoalsReached";
	
	
    private ServerDispatchEvents()
    {
        m_eventDefinitions = new List<EventDefinition>();
        m_playerRank = 0;
		m_goalsReachedAcc = 0;
		m_goalsReached = 0;
    }

    private List<EventDefinition> m_eventDefinitions;
    public List<EventDefinition> EventDefinitions
    {
        get { return m_eventDefinitions; }
    }

    private int m_playerRank = 0;
    public int PlayerRank
    {
        get { return m_playerRank; }
    }

	/// <summary>
	/// Holds "none" until a fetch succeeds or a saved hash is loaded, so RefreshEvents fetches
	/// unless the server sends exactly that text.
	/// </summary>
	private string m_eventsHash = "none";
	/// <summary>
	/// m_goalsReachedAcc counts goals added since the last multi-event data request, and
	/// m_goalsReached is the total moved out of it, which is the value that gets saved.
	/// </summary>
	private int	   m_goalsReached;
	private int	   m_goalsReachedAcc;
	
    void Start()
    {
        
    }

	protected override void Awake()
	{
		base.Awake();
        // These registrations are what deliver the store's property lists to the matching Event_
        // handlers at the end of this class.
        HLEventDispatch.RegisterInterest("OnPropertyStoreSave", this);
        HLEventDispatch.RegisterInterest("OnPropertyStoreLoad", this);		
	}


    void Update()
    {
        
    }

    /// <summary>
    /// Here the rank is checked before the refresh, so EventPlayerRankChanged is raised ahead of
    /// any event-data message, and only when the value differs (rank 12 followed by 12 raises
    /// nothing).
    /// </summary>
    public void OnLogin(LoginResponse loginResponse)
    {
        // check event rank
        if (loginResponse.PlayerRank != m_playerRank)
        {
            m_playerRank = loginResponse.PlayerRank;
            HLEventDispatch.GenerateEvent("EventPlayerRankChanged");
        }

        // check event list and event data (kept under one server call for now)
        RefreshEvents(loginResponse.EventsHash);
    }


    /// <summary>
    /// Same two checks as OnLogin but in the opposite order: the refresh starts, or
    /// EventDataUpToDate fires, before the rank is compared.
    /// </summary>
    public void OnKeepAlive(CTNetTypes.KeepAliveResponse keepAliveResponse)
    {
        // check event list and event data (kept under one server call for now)
        RefreshEvents(keepAliveResponse.EventsHash);

        // check event rank
        if (keepAliveResponse.PlayerRank != m_playerRank)
        {
            m_playerRank = keepAliveResponse.PlayerRank;
            HLEventDispatch.GenerateEvent("EventPlayerRankChanged");
        }
    }


    /// <summary>
    /// m_eventsHash changes only when a fetch succeeds, so repeated calls with the same new hash
    /// while a fetch is pending each start another fetch.
    /// </summary>
    public void RefreshEvents(string eventsHash)
    {
        if (m_eventsHash == eventsHash)
        {
            HLEventDispatch.GenerateEvent("EventDataUpToDate");
        }
        else
        {
            StartCoroutine(CTNetGetEvents.send(GetEventsCallback));
        }
    }

    /// <summary>
    /// A status other than 0 leaves the hash and list unchanged, so the next refresh with the new
    /// hash fetches again.
    /// </summary>
    void GetEventsCallback(int status, object value)
    {
        if (status == 0) // ok
        {
            CTNetTypes.EventsFetchResponse eventsRes = value as CTNetTypes.EventsFetchResponse;

            List<EventDefinition> activeEvents = new List<EventDefinition>();

            // The writer stays open for the whole loop so that expired entered events can be
            // removed, and it is disposed once every event has been processed.
            using (PlayerStateWriter ourPlayerState = new PlayerStateWriter("Removing Expired Entered Events"))
			{
				// process each event - either add it to the active list or remove it from activeEventsList stored in PlayerState
				for (int i = 0; i < eventsRes.Events.Length; i++)
				{
					EventDef eventData = eventsRes.Events[i];
					
					EventDefinition currentEvent = new EventDefinition();
					// An event is active if it is open and starts within 24 hours; an open event
					// starting in 30 hours is dropped unless one of the checks below keeps it.
					currentEvent.CreateFromServerData(eventData);

					// check if the event is open and within 24 hours of start
					bool isActive = (currentEvent.IsClosed == false && currentEvent.TimeUntilStart.TotalHours < 24) ? true : false;

					// powerup bundle events are only avialble once -> so if closed but entered -> stay open
					if (currentEvent.IsClosed && EventsController.Instance.HasEvent(currentEvent.EventId))
					{
						// A closed event that EventsController already holds stays in the list.
						isActive = true;
					}

					// event is not active now -> check if it was entered and handle it .. 
					if ( isActive == false && EventsController.Instance.HasEnteredEvent(currentEvent.EventId))
					{
						// Days truncates toward zero: 47 hours past expiry gives 1, so the event
						// is kept, while 49 hours gives 2 and the entered record is removed. An
						// expiry still in the future gives a negative value and also keeps the
						// event.
						TimeSpan delta = System.DateTime.Now - currentEvent.Expiry;

						// 2 days from the event's end date
						if (delta.Days < 2)
						{
							isActive = true;
						}
						// else remove from active event
						else
						{
							ourPlayerState.PlayerState.RemoveEnteredEvent(currentEvent.EventId);
						}
					}
					
                    if (isActive)
                        activeEvents.Add(currentEvent);
				}
			}
        
            // The hash and the list are replaced together only after every event is processed, so
            // listeners of EventDefinitionsUpdated see the list that belongs to the new hash.
            m_eventsHash = eventsRes.EventsHash;
            m_eventDefinitions = activeEvents;

            // send global message so everyone is aware of the new event list
            HLEventDispatch.GenerateEvent("EventDefinitionsUpdated");
        }
    }

    public void EnterEvent(int eventId)
    {
        CTNetTypes.EventEnterRequest request = new CTNetTypes.EventEnterRequest();
        request.EventId = eventId;

        StartCoroutine(CTNetEventEnter.send(request, EventEnterCallback));
    }

    /// <summary>
    /// Every outcome raises EnterEventResponse. On success, the single EventData is wrapped in an
    /// EventDataResponse so that EventDataUpdated listeners receive the same shape
    /// EventDataCallback sends, and a non-zero status is reported as Failed without reading value.
    /// </summary>
    void EventEnterCallback(int status, object value)
    {
        if (status == 0) // ok
        {
            CTNetTypes.EventEnterResponse res = value as CTNetTypes.EventEnterResponse;
            
            if (res.EnterStatus == CTNet.EventEnterResult.Ok)
            {
                HLEventDispatch.GenerateEvent("EnterEventResponse", res.EnterStatus);

                CTNetTypes.EventDataResponse eventDataRes = new CTNetTypes.EventDataResponse();
                eventDataRes.EventDatas = new CTNetTypes.EventData[1];
                eventDataRes.EventDatas[0] = res.EventData;
                HLEventDispatch.GenerateEvent("EventDataUpdated", eventDataRes);
            }
            else
            {
                // event enter failed ...
                HLEventDispatch.GenerateEvent("EnterEventResponse", res.EnterStatus);
            }
        }
        else // error or timeout
        {
            HLEventDispatch.GenerateEvent("EnterEventResponse", CTNet.EventEnterResult.Failed);
        }
    }

    /// <summary>
    /// Only accumulates; the count is moved into the reported total by EventsDataFetch, not by
    /// EventDataFetch.
    /// </summary>
    public void AddGoalsReached(int numGoalsReached)
    {
        m_goalsReachedAcc += numGoalsReached;
    }
    
    /// <summary>
    /// A single-id request that leaves the goal counters untouched.
    /// </summary>
    public void EventDataFetch(int eventId)
    {
        CTNetTypes.EventDataRequest request = new CTNetTypes.EventDataRequest();
        request.Events = new int[1];
        request.Events[0]  = eventId;

        StartCoroutine(CTNetEventData.send(request, EventDataCallback));
    }
    
    /// <summary>
    /// A null or empty list returns before any request is made and before the goal counters change.
    /// </summary>
    public void EventsDataFetch(int[] eventIdList)
    {
        if (eventIdList == null)
            return;

        if (eventIdList.Length == 0)
            return;

        CTNetTypes.EventDataRequest request = new CTNetTypes.EventDataRequest();
        request.Events  = eventIdList;

        StartCoroutine(CTNetEventData.send(request, EventDataCallback));
        
        // as we are sending this data, we might also inform the server
        // of the goals the player have accumulated locally since the last inform
        if (m_goalsReachedAcc > 0)
        {
			// A keep-alive is forced only while the total is below 1: with an accumulated count of
			// 3 and a total of 0 it fires, leaving a total of 3 and an accumulated count of 0; a
			// later count of 2 only raises the total to 5.
			if (m_goalsReached < 1)
			{
				ServerDispatch.ForceKeepAlive();
			}
			
            m_goalsReached		+= m_goalsReachedAcc;
            m_goalsReachedAcc	 = 0;
        }
    }
    
    /// <summary>
    /// Failures raise nothing, unlike EventEnterCallback.
    /// </summary>
    void EventDataCallback(int status, object value)
    {
        if (status == 0) // ok
        {
            CTNetTypes.EventDataResponse eventsRes = value as CTNetTypes.EventDataResponse;
            HLEventDispatch.GenerateEvent("EventDataUpdated", eventsRes);
        }
    }

    private void Event_OnPropertyStoreSave(HLPropertyList propertyList)
    {
        propertyList.AddProperty<int>(SaveProperty_PlayerRank, m_playerRank);
        propertyList.AddProperty<string>(SaveProperty_EventsHash, m_eventsHash);
        propertyList.AddProperty<int>(SaveProperty_GoalsReached, m_goalsReached);
    }

    /// <summary>
    /// Each value is loaded only when present, so a missing key keeps the constructor default. The
    /// local accumulator is cleared only when a saved goal total is loaded.
    /// </summary>
    private void Event_OnPropertyStoreLoad(HLPropertyList propertyList)
    {
        if (propertyList.PropertyValid(SaveProperty_PlayerRank))
        {
            m_playerRank = propertyList.AsInt(SaveProperty_PlayerRank);
        }
        if (propertyList.PropertyValid(SaveProperty_EventsHash))
        {
            m_eventsHash = propertyList.AsString(SaveProperty_EventsHash);
        }
        if (propertyList.PropertyValid(SaveProperty_GoalsReached))
        {
            m_goalsReached = propertyList.AsInt(SaveProperty_GoalsReached);
            m_goalsReachedAcc = 0;
        }
    }
} // class ServerDispatchEvents
