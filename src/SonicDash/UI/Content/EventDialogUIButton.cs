/*
 * When the child button is clicked, opens the events info page for an event, taking the event from
 * the dialog content controller if none is cached. The event is set only if
 * ServerDispatch.EnsureConnectionNotifyUser returns true and an event exists. Then the current
 * dialog page closes, EventInfo is set, a refresh is scheduled and the menu moves.
 */
namespace SonicDash.UI.Content
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class EventDialogUIButton : MonoBehaviour
    {
        [SerializeField]
        private Button m_button;
        [SerializeField]
        private DialogContentController m_contentController;
        private SonicDash.Events.Event m_event;

        private void Start()
        {
            // Overrides the serialized reference with the first Button on this object or its
            // children.
            this.m_button = base.GetComponentsInChildren<Button>()[0];

            this.m_button.onClick.AddListener(delegate {
                this.ShowEventInfo();
            });

        }

        public void ShowEventInfo()
        {
            if (((m_event == null) && (this.m_contentController != null)))
            {
                m_event = this.m_contentController.CurrentEvent;
            }
            if (ServerDispatch.EnsureConnectionNotifyUser(null) && (m_event != null))
            {
                DialogSystem.Instance.CloseCurrentPage();
                EventInfo.SetEvent(m_event);
                MonoSingleton<SonicDash.Events.EventsController>.Instance.DelayedRefreshEventData(m_event.EventId, 0f, false);
                MenuSystem.Instance.MoveToPage(MenuPageIdentifier.Events_Info, null);
            }
        }
    }
}
