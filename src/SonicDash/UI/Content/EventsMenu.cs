/*
 * The events page: the list of events the player can see, one event button per event. Refresh
 * reads the list again (after new event definitions or banners arrive); the buttons beyond the
 * list are hidden. Leaving it for any page but an event's brings back the menu HUD's inbox button.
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

        // Leaving the list for any page but an event's gives the menu HUD its inbox button back, as
        // EventInfo.Hide does, since an event's page swaps it for the tickets.
        public override void Hide()
        {
            base.Hide();
            MenuHud hud = GuiPageRegistry.Instance.GetGuiPageIfLoaded<MenuHud>((int)OverlayPageIdentifier.event_nav);
            if (hud != null && MenuSystem.Instance.NextPageID != (int)MenuPageIdentifier.Events_Info)
            {
                hud.ShowInbox();
            }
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
