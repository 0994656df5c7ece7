/*
 * Holds one game event's definition, filled either from a server event record by
 * CreateFromServerData or from saved properties by OnPropertyStoreLoad, and written back by
 * OnPropertyStoreSave under keys prefixed with the event name. Fixed fields hold classification,
 * state, times, costs, characters and two reward lists kept in ascending threshold order; extra
 * server values sit in a string dictionary and are read back through typed properties that parse
 * them on each access. Title, Duration, Target and IsMiniProgress derive display values from these
 * fields. SetupNotifications uses the expiry time, the title and controller settings to schedule
 * an ending notification and a prize notification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lorsalio;
using SonicDash.Constants;
using SonicDash.Missions;
using UnityEngine;
using Lorsalio.Localisation;
using SonicDash.Events;

namespace SonicDash.Events
{
	public class EventDefinition
	{
		/// <summary>
		/// Declaration order matters: CreateFromServerData maps the server's integer type by
		/// position in this list.
		/// </summary>
		public enum Classification
		{
			Progress,
			Ranking,
			Daily,
			Global,

		}

		/// <summary>
		/// Mapped from the server's integer state by position, like Classification.
		/// </summary>
		public enum State
		{
			Inactive,
			Open,
			Closed,
		}

		/// <summary>
		/// Keys into the server parameter dictionary; each is read back through GetRawParameter by
		/// one property below.
		/// </summary>
		private const string c_theme = "theme";
	 	private const string c_zones = "zones";
		private const string c_boss = "boss";
		private const string c_timeLimit = "timelimit";
		private const string c_track = "track";
		private const string c_showinterstitial = "showinterstitial";
		private const string c_hidden = "hidden";
		private const string c_contentid = "contentid";
		private const string c_priority = "priority";
		private const string c_tutorialStringTop = "tutorialstringtop";
		private const string c_tutorialStringBottom = "tutorialstringbottom";
		private const string c_updateScoreNotAdd = "updatescorenotadd";

		private Classification		m_classification;
		private CharacterDefines.Type		m_requiredCharacter;
		/// <summary>
		/// Three display slots. CreateFromServerData and OnPropertyStoreLoad fill them, and
		/// HasSpecialLineUp tests only the middle slot.
		/// </summary>
		private CharacterDefines.Type[]	m_specialLineUp = new CharacterDefines.Type[3];

		private string				m_title = "Event";
		private string				m_info = "Objective";
		private string				m_bannerImage = string.Empty;

		/// <summary>
		/// Fallback values that stay in place until the server or the property store supplies real
		/// ones.
		/// </summary>
		private int					m_cost = 1;

		private int					m_displaySlot;

		/// <summary>
		/// -1 marks an event never filled in; IsValid treats it as invalid.
		/// </summary>
		private int					m_eventId = -1;

		private int					m_requiredXP;

		private State				m_state;

		private MissionCriteria		m_criteria;

		private EventReward[]		m_progressRewards;
		private EventReward[]		m_rankingRewards;

		private DateTime			m_expiry;
		private DateTime			m_startTime;

		/// <summary>
		/// Stays null until data has been loaded; GetRawParameter allows for this.
		/// </summary>
		private Dictionary<string, string> m_parameters;

		public Classification EventClassification
		{
			get
			{
				return m_classification;
			}
		}

		public MissionCriteria Criteria
		{
			get
			{
				return m_criteria;
			}
		}

		public int RequiredXP
		{
			get
			{
				return m_requiredXP;
			}
		}

		public CharacterDefines.Type RequiredCharacter
		{
			get
			{
				return m_requiredCharacter;
			}
		}

		public CharacterDefines.Type[] SpecialLineUp{
			get {
				return m_specialLineUp;
			}
		}

		public bool HasSpecialLineUp{
			get {
				// Slot 1 is the one filled first when the server lists one or two characters, so
				// it being set means the server gave at least one known name.
				return m_specialLineUp[1] != CharacterDefines.Type.None;
			}
		}

		public string SpecialZones
		{
			get
			{
				return GetRawParameter(c_zones);
			}
		}

		public string SpecialBoss
		{
			get
			{
				return GetRawParameter(c_boss);
			}
		}

		public string TimeLimit
		{
			get
			{
				return GetRawParameter(c_timeLimit);
			}
		}

		public string Track
		{
			get
			{
				return GetRawParameter(c_track);
			}
		}

		public string SpecialTheme
		{
			get
			{
				return GetRawParameter(c_theme);
			}
		}

		public bool ShowInterstitial
		{
			get
			{
				// Absent or unparsable values read as false.
				return StringToBool(GetRawParameter(c_showinterstitial));
			}
		}

		public bool IsHiddenEvent
		{
			get
			{
				string hidden = GetRawParameter(c_hidden);
				return StringToBool(hidden);
			}
		}

		public string ContentId {
			get {
				return GetRawParameter(c_contentid);
			}
		}

		public int Priority {
			get {
				// Returns -1 when the priority parameter is absent or cannot be parsed.
				return StringToInt(GetRawParameter(c_priority));
			}
		}

		public string TutorialStringTop {
			get {
				return GetRawParameter(c_tutorialStringTop);
			}
		}

		public string TutorialStringBottom {
			get {
				return GetRawParameter(c_tutorialStringBottom);
			}
		}

		public bool UpdateScoreNotAdd {
			get {
				return StringToBool(GetRawParameter(c_updateScoreNotAdd));
			}
		}

		/// <summary>
		/// Parses with invariant culture and loose number styles. "1,000" gives 1000, "(5)" gives
		/// -5, "1e2" gives 100, and "5.0" gives 5. A fraction such as "5.5" fails because the
		/// result is an int. Every failure, and a null input, returns -1.
		/// </summary>
		private int StringToInt(string inputString) {
			bool success = false;
			int result = -1;
			if(inputString != null) {
				success = int.TryParse(inputString, 
			                NumberStyles.AllowDecimalPoint | 
			                NumberStyles.AllowExponent | 
			                NumberStyles.AllowLeadingSign | 
			                NumberStyles.AllowLeadingWhite | 
			                NumberStyles.AllowThousands | 
			                NumberStyles.AllowCurrencySymbol | 
			                NumberStyles.AllowTrailingWhite | 
			                NumberStyles.AllowParentheses, 
			                CultureInfo.InvariantCulture, 
			                	out result);

				if(success) {
					return result;
				} else {
					return -1;
				}
			} else {
				return -1;
			}
		}

		private bool StringToBool(string inputString) {
			bool success = false;
			if(inputString != null) {
				// Case-sensitive substring test: "true" and "istrue" give true, while "True" and
				// "1" give false.
				success = inputString.Contains("true");

			} else {
				success = false;
			}
			return success; 
		}

		/// <summary>
		/// Returns null both when no data has been loaded and when the key is absent, so callers
		/// cannot tell the two cases apart.
		/// </summary>
		public string GetRawParameter(string key)
		{
			// Can be null before server data is got or event is loaded from property store
			if(m_parameters == null)
			{
				return null;
			}

			string value = null;

			// Get parameter
			if( m_parameters.TryGetValue(key, out value) )
			{
				return value;
			}

			return null;
		}

		/// <summary>
		/// A missing or empty title falls back to the localised label for the classification. Any
		/// other title is tried as a language string identifier name. If parsing throws, the raw
		/// title itself is used as the format string. In both cases {0} is filled with Target, so
		/// "Reach {0}" with a top threshold of 500 reads "Reach 500".
		/// </summary>
		public string Title
		{
			get
			{
				// Android can set this incorrectly on app start
				if(Lorsalio.Localisation.HLLanguage.Strings != null)
				{
					string titleFromStrings = null;
					// If the string table is missing, or the label lookup returns null, control
					// falls through and the raw title is returned.
					if(string.IsNullOrEmpty(m_title))
					{
						// Standard events
						switch(this.EventClassification)
						{				
						case EventDefinition.Classification.Daily:
							titleFromStrings = HLLanguage.Strings.GetString(Lorsalio.Localisation.LanguageStringIdentifier.LABEL_DAILY_EVENT);
							break;
						case EventDefinition.Classification.Progress:
							titleFromStrings = HLLanguage.Strings.GetString(Lorsalio.Localisation.LanguageStringIdentifier.LABEL_PROGRESS_EVENT);
							break;
						case EventDefinition.Classification.Ranking:
							titleFromStrings = HLLanguage.Strings.GetString(Lorsalio.Localisation.LanguageStringIdentifier.LABEL_RANKING_EVENT);
							break;
						case EventDefinition.Classification.Global:
							titleFromStrings = HLLanguage.Strings.GetString(Lorsalio.Localisation.LanguageStringIdentifier.LABEL_GLOBAL_EVENT);
							break;
						}
						if(titleFromStrings != null) {
							return titleFromStrings;
						}
					}
					else
					{
						// Check if title refers to an id then attempt to find name
						try
						{
							Lorsalio.Localisation.LanguageStringIdentifier id = (Lorsalio.Localisation.LanguageStringIdentifier)Enum.Parse(typeof(Lorsalio.Localisation.LanguageStringIdentifier), m_title);
							titleFromStrings = HLLanguage.Strings.GetString(id);
						}
						catch
						{
							titleFromStrings = m_title;
						}
						
						if(titleFromStrings != null) {
							// Format with any parameters
							return string.Format(titleFromStrings, Target);
						}
					}
				}
				return m_title;
			}
		}

		public string Goal
		{
			get
			{
				// Throws if no mission criteria were found for this event.
				return m_criteria.GoalText;
			}
		}

		public string Info
		{
			get
			{
				return m_info;
			}
		}

		public string BannerImage
		{
			get
			{
				return m_bannerImage;
			}
		}

		public int Cost
		{
			get
			{
				return m_cost;
			}
		}

		public int EventId
		{
			get
			{
				return m_eventId;
			}
		}

		public int DisplaySlot
		{
			get
			{
				return m_displaySlot;
			}
		}

		public EventReward[] ProgressRewards
		{
			get
			{
				return m_progressRewards;
			}
		}

		public EventReward[] RankingRewards
		{
			get
			{
				return m_rankingRewards;
			}
		}

		public DateTime Expiry
		{
			get
			{
				return m_expiry;
			}
		}

		public bool IsValid
		{
			get
			{
				// Zero also counts as invalid, not just the -1 default.
				return m_eventId > 0;
			}
		}

		public bool IsOpen
		{
			get
			{
				return m_state == State.Open;
			}
		}

		public bool IsClosed
		{
			get
			{
				return m_state == State.Closed;
			}
		}

		/// <summary>
		/// True only for progress events shorter than the controller's threshold. With a 48-hour
		/// threshold, a 36-hour progress event counts and a 72-hour one does not.
		/// </summary>
		public bool IsMiniProgress()
		{
			if(EventClassification == Classification.Progress)
			{
				if(Duration.TotalHours < EventsController.Instance.MiniProgressEventThresholdTimeInHours)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Turns negative once the start time has passed.
		/// </summary>
		public TimeSpan TimeUntilStart
		{
			get
			{
				HLTime.HLDateTime now = HLTime.GetCurrentTime();
				TimeSpan span = (m_startTime - now.CurrentTime);
				return span;
			}
		}

		/// <summary>
		/// Daily events always report 24 hours, whatever their stored times. Other events use
		/// expiry minus start.
		/// </summary>
		public TimeSpan Duration
		{
			get
			{
				if(EventClassification == Classification.Daily)
				{
					return new TimeSpan(24, 0, 0);
				}
				return m_expiry - m_startTime;
			}
		}

		/// <summary>
		/// Progress rewards are sorted by ascending threshold, so the last one holds the highest
		/// threshold, which is the goal total. Returns 0 when there are no progress rewards.
		/// </summary>
		public int Target
		{
			get
			{
				if(m_progressRewards != null && m_progressRewards.Length > 0)
				{
					return m_progressRewards[m_progressRewards.Length - 1].Threshold;
				}
				return 0;
			}
		}

		/// <summary>
		/// Overwrites the event from one server record. The order matters: times are converted
		/// using the classification just set, and the sprite check runs on the reward arrays just
		/// built.
		/// </summary>
		public void CreateFromServerData(CTNetTypes.EventDef serverData)
		{
			// Find mission criteria
			m_criteria = MissionManager.Instance.FindMissionCriteria(serverData.ScoringStat);

			// Convert type (enum matches)
			Classification[] classifications = (Classification[])Enum.GetValues(typeof(Classification));
			// An out-of-range type leaves the previous classification in place, which is Progress
			// on a fresh instance.
			if(serverData.Type >= 0 && serverData.Type < classifications.Length)
			{
				m_classification = classifications[serverData.Type];
			}

			// Cache characters
			CharacterDefines.Type[] characterTypes = (CharacterDefines.Type[])Enum.GetValues(typeof(CharacterDefines.Type));


			// Required character
			m_requiredCharacter = CharacterDefines.Type.None;
			if(serverData.RequiredCharacter != null)
			{
				// Matches the name against enum member names, case-sensitively. An unknown name
				// yields the enum's default value.
				m_requiredCharacter = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(serverData.RequiredCharacter));
			}

			// Special line up
			m_specialLineUp[0] = CharacterDefines.Type.None;
			// Reset all slots first so a short list from the server leaves no characters from an
			// earlier load.
			m_specialLineUp[1] = CharacterDefines.Type.None;
			m_specialLineUp[2] = CharacterDefines.Type.None;
			if(serverData.SpecialLineUp != null)
			{
				// Find all chars which will not be null, and put them at the end of the line up, so character closest to side of screen is final
				string[] specialLineUp = serverData.SpecialLineUp.Split(',');
				// One name goes to slot 1. Two names go to slots 1 then 0. Three or more fill
				// slots 0, 1 and 2 in order, and any extra names are ignored. So "A,B" gives [B,
				// A, None].
				switch (specialLineUp.Length){
					case 0:
						break;
					case 1:
						m_specialLineUp[1] = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(specialLineUp[0]));
						break;
					case 2:
						m_specialLineUp[1] = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(specialLineUp[0]));
						m_specialLineUp[0] = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(specialLineUp[1]));
						break;
					default:
						m_specialLineUp[0] = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(specialLineUp[0]));
						m_specialLineUp[1] = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(specialLineUp[1]));	
						m_specialLineUp[2] = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(specialLineUp[2]));
						break;
				}
			}

			// Text
			m_title = serverData.Title;
			m_info = serverData.Info;

			// Cost
			m_cost = serverData.Cost;

			// Id
			m_eventId = serverData.EventId;

			// Display
			m_displaySlot = serverData.DisplaySlot;

			// XP
			m_requiredXP = serverData.RequiredXP;

			// Convert time
			if(m_classification == Classification.Daily)
			{
				// Convert to local time
				long utcStartTime = serverData.StartTimeUTC;
				// Daily start times are shifted by the device's UTC offset at that moment. A
				// converted 12:00 with a +1 hour offset gives an 11:00 start and an expiry of
				// 11:00 the next day.
				DateTime localTime = Utilities.FromUnixTime(utcStartTime);
				TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(localTime);
				m_startTime = localTime - offset;

				// Add a day to local start time for expiry
				m_expiry = m_startTime.AddDays(1f);
			}
			else
			{
				// Non-daily events take start and end as given, with no offset applied.
				long startTime = serverData.StartTimeUTC;
				m_startTime = Utilities.FromUnixTime(startTime);
				long endTime = serverData.EndTimeUTC;
				m_expiry = Utilities.FromUnixTime(endTime);
			}

			// Convert state (enum matches)
			State[] states = (State[])Enum.GetValues(typeof(State));
			// An out-of-range state leaves the previous state, which is Inactive on a fresh
			// instance.
			if(serverData.State >= 0 && serverData.State < states.Length)
			{
				m_state = states[serverData.State];
			}

			// Rewards
			CTNetTypes.EventRewardDef[] rewards = serverData.ProgressRewards;
			// An empty list leaves any previously held progress rewards untouched, and null on a
			// fresh instance.
			if(rewards.Length > 0)
			{
				m_progressRewards = new EventReward[rewards.Length];
				int i = 0;
				for(int r = 0; r < rewards.Length; r++)
				{
					EventReward reward = new EventReward();
					reward.CreateFromServerData(rewards[r]);
					m_progressRewards[i] = reward;
					i++;
				}
				// Target depends on this ascending sort.
				SortRewards(m_progressRewards);
			}

			rewards = serverData.Rewards;
			if(rewards.Length > 0)
			{
				m_rankingRewards = new EventReward[rewards.Length];
				int i = 0;
				for(int r = 0; r < rewards.Length; r++)
				{
					EventReward reward = new EventReward();
					reward.CreateFromServerData(rewards[r]);
					m_rankingRewards[i] = reward;

					i++;
				}
				SortRewards(m_rankingRewards);
			}

			// Force event to be open at sprite level if a reward contains sprites
			if(SpritesIncludedInRewards(m_progressRewards) || SpritesIncludedInRewards(m_rankingRewards))
			{
				// Any XP required is relative to current feature setting
				int currentUnlockedFeature = FeatureUnlockManager.Instance.FeatureUnlockedLevel(LanguageStringIdentifier.FEATURE_UNLOCK_SPRITES) + 1;
				if(m_requiredXP < currentUnlockedFeature)
				{
					m_requiredXP = currentUnlockedFeature;
				}
			}

			// Banners
			m_bannerImage = serverData.BannerImage;

			// Parameters
			m_parameters = new Dictionary<string, string>();
			CTNetTypes.EventParamPair[] parameters = serverData.Params;
			if(parameters.Length > 0)
			{
				for(int i = 0; i < parameters.Length; i++)
				{
					m_parameters[parameters[i].Key] = parameters[i].Value;
				}
			}
		}

		/// <summary>
		/// Sorts in place by ascending threshold. Array.Sort is not stable, so rewards with equal
		/// thresholds may come out in any order.
		/// </summary>
		public void SortRewards(EventReward[] rewards)
		{
			Array.Sort(rewards, 
			           (reward1, reward2) => 
			           reward1.Threshold.CompareTo(reward2.Threshold)
			           );
		}

		/// <summary>
		/// Only changes the local state; IsClosed reflects it immediately.
		/// </summary>
		public void CloseEvent()
		{
			m_state = State.Closed;
		}

		/// <summary>
		/// Setups the notifications for an event if in validate range.
		/// </summary>
		/// <param name='hasStarted'>
		/// Has started.
		/// </param>
		/// <param name='enteredEvent'>
		/// If entered event and in the process of scheduling notifications
		/// </param>
		public void SetupNotifications(bool hasStarted, bool enteredEvent)
		{
			// Don't schedule if service or instance aren't setup
			if(EventsController.Instance != null)
			{
				// Does nothing after expiry; an exactly equal time still counts as not expired.
				HLTime.HLDateTime cachedTime = HLTime.GetCurrentTime();
				DateTime now = cachedTime.CurrentTime;

				// Skip if expired
				if (now.CompareTo(m_expiry) <= 0)
				{
					// Settings are chosen by classification and by whether this is a short
					// progress event. A null result means nothing is scheduled.
					EventsController.NotificationControl notificationControl = EventsController.Instance.GetNotificationControl(this.EventClassification, this.IsMiniProgress());

					if(notificationControl != null)
					{

						 // Useful meta data for when the user has selected
	                    Dictionary<string, string> metaData = new Dictionary<string, string>();
	                    // The same dictionary instance is passed to both schedule calls below.
	                    metaData.Add("action", "GoToPage");
	                    metaData.Add("pageName", "events");
	                    
	                    // Notifications for finished events
		                if(enteredEvent)
		                {
		                	// If entered event assume login and schedule end of event notifications as requested
							if (PlayerState.Instance.IsNotificationEnabled(NotificationManager.NotificationType.EventIsEnding) 
							    && notificationControl.SendAboutToEndNotification)
							{
								// The offset is added in hours to the expiry, so -2 places the
								// notification two hours before the end.
								DateTime notificationDate = m_expiry.AddHours(notificationControl.AboutToEndTimeOffset);; 
								// if notification time is not in the past
								if (HLTime.GetCurrentTime().CurrentTime.CompareTo(notificationDate) < 0)
								{
									bool innerCheck = true;
									 // Check outside of local restriciton of time span;
	                                if (notificationControl.AboutToEndMaxLocalRestrictionTime > notificationControl.AboutToEndMinLocalRestrictionTime)
	                                {
	                                    // Local restriction
	                                    DateTime localTime = notificationDate.Date;
	                                    localTime += TimeZone.CurrentTimeZone.GetUtcOffset(notificationDate);
	    
	                                    DateTime minAllowTime = localTime.AddHours(notificationControl.AboutToEndMinLocalRestrictionTime);
	                                    DateTime maxAllowTime = localTime.AddHours(notificationControl.AboutToEndMaxLocalRestrictionTime);

	                                    // If notification time is outside the allowed range then fail
	                                    if(notificationDate.CompareTo(minAllowTime) < 0 || notificationDate.CompareTo(maxAllowTime) > 0)
	                                    {
	                                        innerCheck = false;
	                                    }
									}

									// The controller has a final say on each date before
									// scheduling.
									if(innerCheck && EventsController.Instance.AllowNotification(notificationDate)) {
										string message = null;

										LanguageStringIdentifier textId = notificationControl.AboutToEndNotificationTextId;
                                        if(textId == LanguageStringIdentifier.None) {
                                            textId = LanguageStringIdentifier.NOTIFICATION_EVENT_FINISHING;
                                        }
                                        string baseString = HLLanguage.Strings.GetString(textId);
                                        TimeSpan timeUtilFinished = m_expiry - notificationDate;
                                        // Whole hours left, truncated and floored at 1. An offset
                                        // of -2.5 gives 2, and any notification at or after expiry
                                        // shows 1.
                                        int hoursToGo = (int)timeUtilFinished.TotalHours;
                                        if(hoursToGo <= 0){
                                            hoursToGo = 1;
                                        }
                                        // In the text, {0} is the localised title and {1} is the
                                        // hour count.
                                        message = string.Format(baseString, Title, hoursToGo.ToString());
										// Both notification kinds carry the same tag built from
										// the event id.
										MonoSingleton<NotificationManager>.Instance.ScheduleNotification(message, notificationDate, NotificationManager.NotificationType.EventIsEnding, "EventId_" + this.EventId.ToString(), metaData);
									}
								}
							}
						}

						// If needing to notify about available reward notification
						if (enteredEvent && PlayerState.Instance.IsNotificationEnabled(NotificationManager.NotificationType.CollectPrize) 
						    && notificationControl.SendFinishedNotification)
						{
							// Scheduled only after the player entered the event, the player has
							// this notification type enabled, and the settings ask for it. The
							// timing and window rules match the ending notification.
							DateTime completedNotificationDate = m_expiry.AddHours(notificationControl.FinishedTimeOffset);
							// If notification time is not in the past
							if (HLTime.GetCurrentTime().CurrentTime.CompareTo(completedNotificationDate) < 0)
							{
								bool innerCheck = true;
								 // Check outside of local restriciton of time span;
                                if (notificationControl.FinishedMaxLocalRestrictionTime > notificationControl.FinishedMinLocalRestrictionTime)
                                {
                                    // Local restriction
                                    DateTime localTime = completedNotificationDate.Date;
                                    // If we subtract the offset then move backwards in time so we want the time 10 or 12 after midnight so add offset
                                    localTime += TimeZone.CurrentTimeZone.GetUtcOffset(completedNotificationDate);
    
                                    DateTime minAllowTime = localTime.AddHours(notificationControl.FinishedMinLocalRestrictionTime);
                                    DateTime maxAllowTime = localTime.AddHours(notificationControl.FinishedMaxLocalRestrictionTime);

                                    // If notification time is outside the allowed range then fail
                                    if(completedNotificationDate.CompareTo(minAllowTime) < 0 || completedNotificationDate.CompareTo(maxAllowTime) > 0)
                                    {
                                        innerCheck = false;
                                    }
								}

								if(innerCheck && EventsController.Instance.AllowNotification(completedNotificationDate)) {
									string message = null;

									LanguageStringIdentifier textId = notificationControl.FinishedNotificationTextId;
                                    if(textId == LanguageStringIdentifier.None) {
                                        textId = LanguageStringIdentifier.NOTIFICATION_EVENT_COMPLETED;
                                    }
                                    string baseString = HLLanguage.Strings.GetString(textId);
	                                // In the text, {0} is the localised title only; no hour count
	                                // is given.
	                                message = string.Format(baseString, Title);
									MonoSingleton<NotificationManager>.Instance.ScheduleNotification(message, completedNotificationDate, NotificationManager.NotificationType.CollectPrize, "EventId_" + this.EventId.ToString(), metaData);
								}
							}
						}
					}
				}
			}
		}

		// Property store saving and loading

		static string SaveProperty_EventId = "Event_Id";
		/// <summary>
		/// Suffixes appended to the caller's event name, so several events can share one property
		/// list without clashing.
		/// </summary>
		static string SaveProperty_EventDisplaySlot = "Event_DisplaySlot";
		static string SaveProperty_EventCriteria = "Event_Criteria";
		static string SaveProperty_EventClassification = "Event_Classification";
		static string SaveProperty_EventRequiredXP = "Event_RequiredXP";
		static string SaveProperty_EventRequiredCharacter = "Event_Character";
		static string SaveProperty_EventSpecialLineUp = "Event_SpecialLineUp";
		static string SaveProperty_EventTitle = "Event_Title";
		static string SaveProperty_EventInfo = "Event_Info";
		static string SaveProperty_EventBannerImage = "Event_BannerImage";
		static string SaveProperty_EventCost = "Event_Cost";
		static string SaveProperty_EventStart = "Event_Start";
		static string SaveProperty_EventExpiry = "Event_Expiry";
		static string SaveProperty_EventState = "Event_State";
		static string SaveProperty_EventNumProgressRewards = "Event_NumProgressRewards";
		/// <summary>
		/// Used with an index, so reward i is saved under eventName + "ProgressReward_" + i.
		/// </summary>
		static string SaveProperty_EventProgressRewardName = "ProgressReward_"; // App code will postfix with name
		static string SaveProperty_EventNumRankingRewards = "Event_NumRankingRewards";
		static string SaveProperty_EventRankingRewardName = "RankingReward_"; // App code will postfix with name
		/// <summary>
		/// Key and value pairs are saved under matching indices starting at 0. Loading stops at the
		/// first missing index, so the indices must be consecutive.
		/// </summary>
		static string SaveProperty_EventParameterKey = "EventParamKey_";
		static string SaveProperty_EventParameterVal = "EventParamVal_";

		/// <summary>
		/// Enums and dates are handed to the property list as values. OnPropertyStoreLoad reads
		/// them back as strings and matches enum member names or parses the date text, so both
		/// sides must agree on those string forms.
		/// </summary>
		public void OnPropertyStoreSave(HLPropertyList propertyList, string eventName)
		{
			propertyList.AddProperty(eventName + SaveProperty_EventId, m_eventId);
			if(m_criteria != null) // Might be first retrieval of events, so no criteria
			{
				propertyList.AddProperty(eventName + SaveProperty_EventCriteria, m_criteria.Key);
			}
			propertyList.AddProperty(eventName + SaveProperty_EventDisplaySlot, m_displaySlot);
			propertyList.AddProperty(eventName + SaveProperty_EventClassification, m_classification);
			propertyList.AddProperty(eventName + SaveProperty_EventRequiredXP, m_requiredXP);
			propertyList.AddProperty(eventName + SaveProperty_EventRequiredCharacter, m_requiredCharacter);
			propertyList.AddProperty(eventName + SaveProperty_EventSpecialLineUp + "[0]", m_specialLineUp[0]);
			propertyList.AddProperty(eventName + SaveProperty_EventSpecialLineUp + "[1]", m_specialLineUp[1]);
			propertyList.AddProperty(eventName + SaveProperty_EventSpecialLineUp + "[2]", m_specialLineUp[2]);
			propertyList.AddProperty(eventName + SaveProperty_EventTitle, m_title);
			propertyList.AddProperty(eventName + SaveProperty_EventInfo, m_info);
			propertyList.AddProperty(eventName + SaveProperty_EventBannerImage, m_bannerImage);
			propertyList.AddProperty(eventName + SaveProperty_EventCost, m_cost);
			propertyList.AddProperty(eventName + SaveProperty_EventStart, m_startTime);
			propertyList.AddProperty(eventName + SaveProperty_EventExpiry, m_expiry);
			propertyList.AddProperty(eventName + SaveProperty_EventState, m_state);

			int parameterIndex = 0;
			// Requires parameters to have been loaded, since the dictionary is iterated directly.
			foreach(var p in m_parameters)
			{
				propertyList.AddProperty(eventName + SaveProperty_EventParameterKey + parameterIndex, p.Key);
				propertyList.AddProperty(eventName + SaveProperty_EventParameterVal + parameterIndex, p.Value);
			
				parameterIndex++;
			}

			// Save rewards
			int rewardCount = 0;
			if(m_progressRewards != null)
			{
				rewardCount = m_progressRewards.Length;
				propertyList.AddProperty(eventName + SaveProperty_EventNumProgressRewards, rewardCount);
				for(int i = 0; i < m_progressRewards.Length; i++)
				{
					m_progressRewards[i].OnPropertyStoreSave(propertyList, eventName + SaveProperty_EventProgressRewardName + i);
				}
			}
			else
			{
				// A zero count is written explicitly so that loading can tell "no rewards" from a
				// missing key.
				propertyList.AddProperty(eventName + SaveProperty_EventNumProgressRewards, 0);
			}

			if(m_rankingRewards != null)
			{
				rewardCount = m_rankingRewards.Length;
				propertyList.AddProperty(eventName + SaveProperty_EventNumRankingRewards, rewardCount);
				for(int i = 0; i < m_rankingRewards.Length; i++)
				{
					m_rankingRewards[i].OnPropertyStoreSave(propertyList, eventName + SaveProperty_EventRankingRewardName + i);
				}
			}
			else
			{
				propertyList.AddProperty(eventName + SaveProperty_EventNumRankingRewards, 0);
			}
		}

		/// <summary>
		/// Each field is set only when its key exists, so missing keys keep the current values: the
		/// field defaults on a fresh instance, or the earlier data on a reused one.
		/// </summary>
		public void OnPropertyStoreLoad(HLPropertyList propertyList, string eventName)
		{
			// Get values
			if(propertyList.PropertyValid(eventName + SaveProperty_EventId))
			{
				m_eventId = propertyList.AsInt(eventName + SaveProperty_EventId);
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventCriteria))
			{
				// Criteria is unique name for a mission, so get Id then use instance manager to see if request mission is available & running
				string criteriaKey = propertyList.AsString(eventName + SaveProperty_EventCriteria);
				// The criteria are looked up again by their saved key and may come back null if
				// the mission is no longer known.
				m_criteria = MissionManager.Instance.FindMissionCriteria(criteriaKey);
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventDisplaySlot))
			{
				m_displaySlot = propertyList.AsInt(eventName + SaveProperty_EventDisplaySlot);
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventClassification))
			{
				string classificationName = propertyList.AsString(eventName + SaveProperty_EventClassification);
				Classification[] classifications = (Classification[])Enum.GetValues(typeof(Classification));
				// An unmatched name gives the enum's default member, Progress.
				m_classification = Array.Find(classifications, classificationValue => classificationValue.ToString().Equals(classificationName));
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventRequiredXP))
			{
				m_requiredXP = propertyList.AsInt(eventName + SaveProperty_EventRequiredXP);
			}
			CharacterDefines.Type[] characterTypes = (CharacterDefines.Type[])Enum.GetValues(typeof(CharacterDefines.Type));
			if(propertyList.PropertyValid(eventName + SaveProperty_EventRequiredCharacter))
			{
				string characterName = propertyList.AsString(eventName + SaveProperty_EventRequiredCharacter);
				m_requiredCharacter = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(characterName));
			}
			//Special Line Up
			if(propertyList.PropertyValid(eventName + SaveProperty_EventSpecialLineUp + "[0]"))
			{
				string characterName = propertyList.AsString(eventName + SaveProperty_EventSpecialLineUp + "[0]");
				m_specialLineUp[0] = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(characterName));
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventSpecialLineUp + "[1]"))
			{
				string characterName = propertyList.AsString(eventName + SaveProperty_EventSpecialLineUp + "[1]");
				m_specialLineUp[1] = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(characterName));
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventSpecialLineUp + "[2]"))
			{
				string characterName = propertyList.AsString(eventName + SaveProperty_EventSpecialLineUp + "[2]");
				m_specialLineUp[2] = Array.Find(characterTypes, characterValue => characterValue.ToString().Equals(characterName));
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventTitle))
			{
				m_title = propertyList.AsString(eventName + SaveProperty_EventTitle);
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventInfo))
			{
				m_info = propertyList.AsString(eventName + SaveProperty_EventInfo);
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventBannerImage))
			{
				m_bannerImage = propertyList.AsString(eventName + SaveProperty_EventBannerImage);
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventCost))
			{
				m_cost = propertyList.AsInt(eventName + SaveProperty_EventCost);
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventStart))
			{
				string startTimeString = propertyList.AsString(eventName + SaveProperty_EventStart);
				// Parsed with the current culture, so the saved text must be in a form that
				// culture accepts.
				m_startTime = Convert.ToDateTime(startTimeString);
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventExpiry))
			{
				string endTimeString = propertyList.AsString(eventName + SaveProperty_EventExpiry);
				m_expiry = Convert.ToDateTime(endTimeString);
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventState))
			{
				string stateName = propertyList.AsString(eventName + SaveProperty_EventState);
				State[] states = (State[])Enum.GetValues(typeof(State));
				// An unmatched name gives the default member, Inactive.
				m_state = Array.Find(states, stateValue => stateValue.ToString().Equals(stateName));
			}
			if(propertyList.PropertyValid(eventName + SaveProperty_EventNumProgressRewards))
			{
				int rewardCount = propertyList.AsInt(eventName + SaveProperty_EventNumProgressRewards);
				// A saved count of zero leaves any existing reward array in place. Loaded rewards
				// keep their saved order, which was sorted when first built.
				if(rewardCount > 0)
				{
					m_progressRewards = new EventReward[rewardCount];
					for(int i = 0; i < m_progressRewards.Length; i++)
					{
						EventReward reward = new EventReward();
						m_progressRewards[i] = reward;
						reward.OnPropertyStoreLoad(propertyList, eventName + SaveProperty_EventProgressRewardName + i);
					}
				}
			}

			if(propertyList.PropertyValid(eventName + SaveProperty_EventNumRankingRewards))
			{
				int rewardCount = propertyList.AsInt(eventName + SaveProperty_EventNumRankingRewards);
				if(rewardCount > 0)
				{
					m_rankingRewards = new EventReward[rewardCount];
					for(int i = 0; i < m_rankingRewards.Length; i++)
					{
						EventReward reward = new EventReward();
						m_rankingRewards[i] = reward;
						reward.OnPropertyStoreLoad(propertyList, eventName + SaveProperty_EventRankingRewardName + i);
					}
				}
			}

			// Rebuilt from scratch, reading indices 0, 1, 2 and so on until the first key that is
			// not present.
			m_parameters = new Dictionary<string, string>();
				
			int parameterIndex = 0;
			while(true)
			{
				if(propertyList.PropertyValid(eventName + SaveProperty_EventParameterKey + parameterIndex))
				{
					string key = propertyList.AsString(eventName + SaveProperty_EventParameterKey + parameterIndex);
					string value = propertyList.AsString(eventName + SaveProperty_EventParameterVal + parameterIndex);
					m_parameters[key] = value;

					parameterIndex++;
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Scans every item of every reward for the exact name "SpriteBox" and returns true at the
		/// first match. A null array returns false.
		/// </summary>
		private bool SpritesIncludedInRewards(EventReward[] rewards)
		{
			if(rewards != null)
			{
				for(int i = 0; i < rewards.Length; i++)
				{
					for(int idx = 0; idx < rewards[i].NumRewards; idx++)
					{
						string rewardname = rewards[i].GetReward(idx);
						if(rewardname == "SpriteBox")
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
