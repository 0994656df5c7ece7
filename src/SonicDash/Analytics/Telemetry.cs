/*
 * The game's analytics events. It remembers the type (and, for event runs, the event) of the
 * current run, counts the stages of a run, and sends each event with its parameters to the
 * analytics plug-in, logging it too.
 */
using AlleLor;
using SonicDash.Constants;
using SonicDash.Events;
using UnityEngine;
using Event = SonicDash.Events.Event;

namespace SonicDash.Analytics
{
    public static class Telemetry
    {
        /// <summary>
        /// Stays FreeRun until SetRunType is called.
        /// </summary>
        private static RunType s_runType = RunType.FreeRun;
        private static Event s_runEvent;
        private static int s_stage;

        public static void SetRunType(RunType type)
        {
            s_runType = type;
            // The event is read from EventsController at this moment and kept only for event runs;
            // any other run type clears it to null.
            s_runEvent = (type == RunType.Event) ? EventsController.Instance.LastActiveEvent : null;
            // Starts the stage count again so that A4 and A7 count the stages of the new run only.
            s_stage = 0;
        }

        public static RunType GetRunType()
        {
            return s_runType;
        }

        public static Event GetRunEvent()
        {
            return s_runEvent;
        }

        public static void A1_LogFTUEEvent(string stepId, string stepName, int priority)
        {
            TelemetryEvent telemetryEvent = new TelemetryEvent("A1_FTUE");
            telemetryEvent.AddParameter("stepID", stepId);
            telemetryEvent.AddParameter("stepName", stepName);
            // Every parameter value is sent as a string, so numbers are converted first.
            telemetryEvent.AddParameter("priority", priority.ToString());
            Send(telemetryEvent);
        }

        public static void A4_EndRun(string reason)
        {
            TelemetryEvent telemetryEvent = new TelemetryEvent("A4_EndRun");
            telemetryEvent.AddParameter("runType", s_runType.ToString());
            telemetryEvent.AddParameter("reason", reason);
            // The number of stages that have ended in this run, as counted by A7; it is 0 if no
            // stage ended.
            telemetryEvent.AddParameter("stages", s_stage.ToString());
            Send(telemetryEvent);
        }

        // Each stage that ends adds one to the stage count of the run.
        public static void A7_RunStageEnd(bool runEnded)
        {
            // Incremented before sending, so the first stage of a run reports stage=1 and the
            // second stage=2.
            s_stage++;
            TelemetryEvent telemetryEvent = new TelemetryEvent("A7_RunStageEnd");
            telemetryEvent.AddParameter("runType", s_runType.ToString());
            telemetryEvent.AddParameter("stage", s_stage.ToString());
            telemetryEvent.AddParameter("runEnded", runEnded.ToString());
            Send(telemetryEvent);
        }

        public static void A13_ProgressEventAction(Event theEvent, string action)
        {
            SendEventAction("A13_ProgressEvent", theEvent, action);
        }

        public static void A14_LeaderboardEventAction(Event theEvent, string action)
        {
            SendEventAction("A14_LeaderboardEvent", theEvent, action);
        }

        public static void A15_RankingEventAction(Event theEvent, string action)
        {
            SendEventAction("A15_RankingEvent", theEvent, action);
        }

        public static void A16_GlobalEventAction(Event theEvent, string action)
        {
            SendEventAction("A16_GlobalEvent", theEvent, action);
        }

        public static void A17_DailyEventAction(Event theEvent, string action)
        {
            SendEventAction("A17_DailyEvent", theEvent, action);
        }

        public static void TurboChargerClosed(int videosWatched)
        {
            TelemetryEvent telemetryEvent = new TelemetryEvent("TurboChargerClosed");
            telemetryEvent.AddParameter("videosWatched", videosWatched.ToString());
            Send(telemetryEvent);
        }

        private static void SendEventAction(string eventType, Event theEvent, string action)
        {
            TelemetryEvent telemetryEvent = new TelemetryEvent(eventType);
            // theEvent must not be null, because its EventId is read here.
            telemetryEvent.AddParameter("eventID", theEvent.EventId.ToString());
            telemetryEvent.AddParameter("action", action);
            Send(telemetryEvent);
        }

        private static void Send(TelemetryEvent telemetryEvent)
        {
            // Builds a log line such as "Telemetry: A4_EndRun runType=FreeRun reason=x stages=2",
            // with the parameters in the order they were added.
            System.Text.StringBuilder log = new System.Text.StringBuilder("Telemetry: " + telemetryEvent.EventType);
            foreach (TelemetryEvent.ParameterPair parameter in telemetryEvent.Parameters)
            {
                log.Append(' ').Append(parameter.Key).Append('=').Append(parameter.Value);
            }
            Debug.Log(log.ToString());
            // The event is logged first and then handed to the analytics plug-in.
            AlleLor.Analytics.SendTelemetryEvent(telemetryEvent);
        }
    }
}
