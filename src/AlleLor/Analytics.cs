/*
 * Forwards analytics calls from C# to a Java class on Android through Unity's JNI bridge. Each
 * method looks up the Java class by its fully qualified name and calls one of its static methods
 * with the given values. Any AndroidJavaException is caught and discarded, so a failed lookup or
 * call sends nothing and the game keeps running. Other exception types are not caught. The two
 * event senders build the same Java event object from a TelemetryEvent and differ only in the
 * boolean passed last to SendEvent. Init has an empty body.
 */
using UnityEngine;

namespace AlleLor
{
	public class Analytics
	{
		/// <summary>
		/// Java class names are resolved on every call. If they stop matching the Java side, the
		/// lookups fail and are swallowed by the catch blocks.
		/// </summary>
		private const string c_analyticsInterface = "com.dorbetor.sonicboomandroid.plugin.analytics.HLAnalyticsInterface";
		private const string c_analyticsEvent = "com.dorbetor.sonicboomandroid.plugin.analytics.AnalyticsEvent";
	    private const string c_AddParameter = "AddParameter";
		private const string c_SendEvent = "SendEvent";
		
		public static void Init() 
		{			
			//Do nothing.
		}

		public static void SetTouchMetricsScreenAndActivity(bool active, string currentScreen)
		{
			try
			{
				AndroidJavaClass analyticsInterfaceClass = new AndroidJavaClass(c_analyticsInterface);
				analyticsInterfaceClass.CallStatic("SetTouchMetricsScreenAndActivity", active, currentScreen);			
			}
			catch(AndroidJavaException)
			{
			}
		}
	    
		public static void SendTelemetryEvent(TelemetryEvent telemetryEvent)
		{
			try
			{
				AndroidJavaClass analyticsInterfaceClass = new AndroidJavaClass(c_analyticsInterface);
				
				// The Java event is built with the event type, then gets one AddParameter call per
				// pair, in enumeration order. An event with no parameters is still sent.
				AndroidJavaObject analyticsEvent = new AndroidJavaObject(c_analyticsEvent, telemetryEvent.EventType);
				
				foreach (TelemetryEvent.ParameterPair parameter in telemetryEvent.Parameters)
				{
					analyticsEvent.Call(c_AddParameter, parameter.Key, parameter.Value);
				}
				
				analyticsInterfaceClass.CallStatic(c_SendEvent, analyticsEvent, false);
			}
			catch(AndroidJavaException)
			{
			}
		}

		public static void SendFlurryEvent(TelemetryEvent telemetryEvent)
		{
			try
			{
				AndroidJavaClass analyticsInterfaceClass = new AndroidJavaClass(c_analyticsInterface);
				
				AndroidJavaObject analyticsEvent = new AndroidJavaObject(c_analyticsEvent, telemetryEvent.EventType);
				
				foreach (TelemetryEvent.ParameterPair parameter in telemetryEvent.Parameters)
				{
					analyticsEvent.Call(c_AddParameter, parameter.Key, parameter.Value);
				}
				
				// This builds the same event as SendTelemetryEvent; only this final flag differs,
				// true here instead of false.
				analyticsInterfaceClass.CallStatic(c_SendEvent, analyticsEvent, true);
			}
			catch(AndroidJavaException)
			{
			}
		}

	    public static void InitialSLSessionInfo(bool isDistribution, string playerID, string facebookID, string gamecenterID, string vipTimeRemaining, string sessionIndex, string deepLinkId)
	    {
	        try
	        {
	            AndroidJavaClass analyticsInterfaceClass = new AndroidJavaClass(c_analyticsInterface);
				analyticsInterfaceClass.CallStatic("InitialSLSessionInfo", isDistribution, playerID, facebookID, gamecenterID, vipTimeRemaining, sessionIndex, deepLinkId);
	        }
	        catch (AndroidJavaException)
	        {
	        }
	    }

	    public static void FinalSLSessionInfo(string playerID, string facebookID, string gamecenterID, string sessionLength, string playTime, string graphicSettings, string inboxVisits, string age)
	    {
            try
            {
                AndroidJavaClass analyticsInterfaceClass = new AndroidJavaClass(c_analyticsInterface);
                analyticsInterfaceClass.CallStatic("FinalSLSessionInfo", playerID, facebookID, gamecenterID, sessionLength, playTime, graphicSettings, inboxVisits, age);

            }
            catch (AndroidJavaException)
            {
            }
	    }
	}
}
