/*
 * Forwards tracking events to the AppsFlyer plugin. Initialise sets the key and app id, and Send
 * passes an event name with string data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlleLor
{
	public class TrackingEvent
	{
		public static void Initialise()
		{
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
		}
		
		public static void Send(string eventName, Dictionary<string, string> eventData)
		{
			AppsFlyer.trackRichEvent(eventName, eventData);
		}
	}
}
