/*
 * The events page: the list of events the player can see, one event button per event. Refresh
 * reads the list again (after new event definitions or banners arrive); the buttons beyond the
 * list are hidden.
 */
using System.Collections.Generic;
using SonicDash.Events;

namespace SonicDash.UI.Content
{
    public class EventsMenu : MenuPage
    {
        private readonly List<SonicDash.Events.Event> m_visibleEvents = new List<SonicDash.Events.Event>();

        [DefaultPropertyValue(2)]
        public int NumEvents
        {
            get { return m_visibleEvents.Count; }
            set { }
        }

        public override void Show(object parameters)
        {
            base.Show(parameters);
            Refresh();
        }

        public void Refresh()
        {
            m_visibleEvents.Clear();
            MonoSingleton<EventsController>.Instance.GetVisibleEvents(m_visibleEvents);
            EventButton[] buttons = GetComponentsInChildren<EventButton>(true);
            for (int i = 0; i < buttons.Length; ++i)
            {
                buttons[i].Index = i < m_visibleEvents.Count ? EventIndex(m_visibleEvents[i]) : i;
                buttons[i].gameObject.SetActive(i < m_visibleEvents.Count);
            }
        }

        // The event's place in the controller's list, which a button hands back to EventsController.GetEvent.
        private static int EventIndex(SonicDash.Events.Event theEvent)
        {
            int index = 0;
            while (MonoSingleton<EventsController>.Instance.GetEvent(index) != theEvent)
            {
                ++index;
            }
            return index;
        }
    }
}
