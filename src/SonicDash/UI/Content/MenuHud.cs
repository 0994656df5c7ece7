/*
 * Menu overlay that reports the player's rings, red star rings and tickets, and opens the right
 * ticket dialog when tickets are bought. Show hides the inbox while the trials menu page is
 * current, and HideComplete calls ShowInbox once the base hide finishes. The show, hide, enable
 * and disable methods only invoke UnityEvents wired in the inspector. The push and pop methods
 * pass a default menu page to the OpenPreviousMenuPage component on the back button.
 */
using UnityEngine;
using UnityEngine.Events;

// User interface for the menu
namespace SonicDash.UI.Content
{
    public class MenuHud : OverlayPage
    {
        [SerializeField]
        GameObject m_backButton;

        [SerializeField]
        protected UnityEvent m_showTickets = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_hideTickets = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_hideInbox = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_disableInbox = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_enableInbox = new UnityEvent();

        /// <summary>
        /// Falls back to 0 while PlayerState.Instance is null, so bindings can read it before
        /// player state exists; RedStarRings and Tickets follow the same rule.
        /// </summary>
        public int Rings
        {
            get
            {
                return PlayerState.Instance == null ?
                    0 : PlayerState.Instance.Rings;
            }
            set
            {
                // Inaccessible
            }
        }

        public int RedStarRings
        {
            get
            {
                return PlayerState.Instance == null ?
                    0 : PlayerState.Instance.RedStarRings;
            }
            set
            {
                // Inaccessible
            }
        }

        public int Tickets
        {
            get
            {
                return PlayerState.Instance == null ?
                    0 : PlayerState.Instance.Tickets;
            }
            set
            {
                // Inaccessible
            }
        }


        /// <summary>
        /// A full ticket count opens the tickets confirm page with its refilled flag cleared;
        /// otherwise the tickets dialog opens with no current event set.
        /// </summary>
        public void BuyTickets()
        {
            if (TicketManager.Instance.TicketsFull())
            {
                TicketsConfirm.SetRefilled(false);
                DialogSystem.Instance.ShowPage(DialogPageIdentifier.ticketsconfirm);
            }
            else
            {
                TicketsDialog.SetCurrentEvent(null);
                DialogSystem.Instance.ShowPage(DialogPageIdentifier.tickets);
            }
        }

        public override void Show(object parameters)
        {
            // The base Show runs first, so the trials check below happens after the page itself is
            // shown.
            base.Show(parameters);

            // Hide inbox button in trials page. The inbox takes us directly to the trials,
            // which brings us back to trials page when done - not the behaviour we want.
            if (MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.trials)
            {
                HideInbox();
            }
        }

        protected override void HideComplete()
        {
            base.HideComplete();
            ShowInbox();
        }

        public void ShowTickets()
        {
            // Guards against an event field left null, so a page with nothing wired simply does
            // nothing.
            if (m_showTickets != null)
            {
                m_showTickets.Invoke();
            }
        }

        public void ShowInbox()
        {
            if (m_hideTickets != null)
            {
                m_hideTickets.Invoke();
            }
        }

        public void HideInbox()
        {
            if (m_hideInbox != null)
            {
                m_hideInbox.Invoke();
            }
        }

        public void DisableInbox()
        {
            if (m_disableInbox != null)
            {
                m_disableInbox.Invoke();
            }
        }

        public void EnableInbox()
        {
            if (m_enableInbox != null)
            {
                m_enableInbox.Invoke();
            }
        }

        /// <summary>
        /// Does nothing when no back button is assigned or it lacks an OpenPreviousMenuPage
        /// component; PopPreviousMenuPage below applies the same two checks.
        /// </summary>
        public void PushPreviousMenuPage(MenuPageIdentifier defaultPage)
        {
            if (m_backButton != null)
            {
                OpenPreviousMenuPage openPreviousMenuPage = m_backButton.GetComponent<OpenPreviousMenuPage>();
                if (openPreviousMenuPage != null)
                {
                    openPreviousMenuPage.PushDefaultPage(defaultPage);
                }
            }
        }

        public void PopPreviousMenuPage()
        {
            if (m_backButton != null)
            {
                OpenPreviousMenuPage openPreviousMenuPage = m_backButton.GetComponent<OpenPreviousMenuPage>();
                if (openPreviousMenuPage != null)
                {
                    openPreviousMenuPage.PopDefaultPage();
                }
            }
        }
    }
}
