/*
 * The dialog shown while the server enters the player into an event for the first time. When the
 * entry is confirmed the event's run commences (the event keeps itself as entered when the run
 * ends); a failed entry just closes the dialog. Commencing an event run spends its tickets, enrols
 * the player and asks the game flow for an event run. The dialog hears the server's answer from
 * the moment the event is set, as it may come before the dialog is up (while another dialog
 * closes); it is then acted on once the dialog shows.
 */
using SonicDash.Constants;
using SonicDash.Events;

namespace SonicDash.UI.Content
{
    using Event = SonicDash.Events.Event;

    public class EventEnterDialog : DialogPage
    {
        private static Event s_event;
        private static CTNet.EventEnterResult? s_result;

        public static void SetEvent(Event theEvent)
        {
            s_event = theEvent;
            s_result = null;
            HLEventDispatch.RegisterInterest("EnterEventResponse", GuiPageRegistry.Instance.LoadPage<EventEnterDialog>((int)DialogPageIdentifier.event_enter));
        }

        public static void EventCommence(Event theEvent)
        {
            using (PlayerStateWriter writer = new PlayerStateWriter("Event Run Start"))
            {
                MonoSingleton<TicketManager>.Instance.SpendTickets(writer, theEvent.Cost);
            }
            MonoSingleton<EventsController>.Instance.StartEventRun(theEvent);
            MonoSingleton<GameFlow>.Instance.GameStartSelected(RunType.Event, theEvent);
        }

        public override void Show(object parameters)
        {
            base.Show(parameters);
            if (s_result != null)
            {
                Answer();
            }
        }

        public override void Hide()
        {
            HLEventDispatch.UnregisterInterest("EnterEventResponse", this);
            base.Hide();
        }

        private void Event_EnterEventResponse(CTNet.EventEnterResult result)
        {
            s_result = result;
            if (gameObject.activeSelf)
            {
                Answer();
            }
        }

        private void Answer()
        {
            CTNet.EventEnterResult result = s_result.Value;
            s_result = null;
            Close();
            if (result == CTNet.EventEnterResult.Ok && s_event != null)
            {
                EventCommence(s_event);
            }
        }
    }
}
