/*
 * Runs the ticket dialog: it shows time to the next ticket and the refill cost, offers a refill by
 * purchase or by watching an advert, and switches to the confirm page once tickets are full. Show
 * and Hide toggle m_refreshedText, which makes Update refresh the text variants and VIP button
 * every frame while shown. Separately, Update polls TicketManager whenever the tickets page is
 * open, so advert availability, countdown and cost stay current. The static event set through
 * SetCurrentEvent chooses between the generic refill text and the buy-one or buy-several wording,
 * based on the event cost minus the tickets held.
 */
using Prime31;
using SonicDash.Events;
using SonicDash.FTUE;
using UnityEngine;
using SonicDash.Vip;
using Lorsalio.Localisation;


namespace SonicDash.UI
{
    public class TicketsDialog : DialogPage
    {
        //-------------------------------------------------------------------------
        // Serialised Data Members
        //-------------------------------------------------------------------------

        [SerializeField] private PropertyReference m_ticketCountdownText;   /// <summary>
                                                                            /// Refer to text counting up to the next ticket.
                                                                            /// </summary>
        [SerializeField] private PropertyReference m_nextTicket;            /// <summary>
                                                                            /// Refer to the objects with the message after regenerating.
                                                                            /// </summary>
        [SerializeField] private PropertyReference m_refillCost;            /// <summary>
                                                                            /// Refer to the object containing data for refill cost.
                                                                            /// </summary>
        [SerializeField] private PropertyReference m_advertButton;          /// <summary>
                                                                            /// Refer to the object containing data for the watch ad button.
                                                                            /// </summary>
        [SerializeField] private PropertyReference m_refillText;            /// <summary>
                                                                            /// Refer to the object for refilling text.
                                                                            /// </summary>
        [SerializeField] private PropertyReference m_buy1TicketText;        /// <summary>
                                                                            /// Refer to the object for refilling text.
                                                                            /// </summary>
        [SerializeField] private PropertyReference m_buyTicketsText;        /// <summary>
                                                                            /// Refer to the object for refilling text.
                                                                            /// </summary>
        [SerializeField] private PropertyReference m_vipModeButton;        /// <summary>
                                                                            /// Refer to the object for VIP mode button.
                                                                            /// </summary>
        // ------------------------------------------------------------------------
        // Member Data
        // ------------------------------------------------------------------------

        private static SonicDash.Events.Event s_currentEvent = null;

        /// <summary>
        /// True between Show and Hide; gates the per-frame text and VIP button refresh.
        /// </summary>
        private bool m_refreshedText;

        /// <summary>
        /// HLLocalisedString from the m_buyTicketsText target, looked up on first use in
        /// RefreshText and reused afterwards.
        /// </summary>
        private HLLocalisedString m_localisedString;

        //-------------------------------------------------------------------------
        // External Interface
        //-------------------------------------------------------------------------

        public static void SetCurrentEvent(SonicDash.Events.Event theEvent)
        {
            // Static, so it stays set across dialog instances until replaced; null selects the
            // generic refill wording.
            s_currentEvent = theEvent;
        }

        public override void Show(object parameters)
        {
            base.Show(parameters);

            m_refreshedText = true;
        }

        public override void Hide()
        {
            base.Hide();

            m_refreshedText = false;
        }

        //-------------------------------------------------------------------------
        // Internal
        //-------------------------------------------------------------------------

        private void Update()
        {
            if(m_refreshedText)
            {
	            RefreshText();
	            if(m_vipModeButton != null) {
		            // The VIP button is shown only to players who are not VIP.
		            if(VipManager.Instance.IsVip)
			            m_vipModeButton.Set(false);
		            else
			            m_vipModeButton.Set(true);
	            }
            }
            // needs to update when open incase the advert can now be played again
            if(TicketManager.Instance != null && DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.tickets))
            {
                if (m_advertButton != null)
                {
                    // The advert button needs both an incentivised ad available from Vendor and
                    // TicketManager allowing another advert.
                    bool watchAdActive = (Vendor.Instance.CanPurchaseWithIncentivisedAd() && TicketManager.Instance.IsAllowedToWatchAdvert());
                    m_advertButton.Set(watchAdActive);
                }

                if (TicketManager.Instance.TicketsFull())
                {
                    // The switch to the confirm page happens only when the dialog system is open
                    // and the confirm page is not already up, so it is queued once; the return
                    // skips the countdown and cost updates for this frame after Close.
                    if (DialogSystem.Instance.CurrentState == PageStackSystem<DialogPage>.State.Open &&
                        !DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.ticketsconfirm))
                    {
                        TicketsConfirm.SetRefilled(false);
                        DialogSystem.Instance.EnqueuePage(DialogPageIdentifier.ticketsconfirm);
                        Close();

                        return;
                    }
                }
                else
                {
                    if (m_nextTicket != null && m_ticketCountdownText != null)
                    {
                        var timeNeeded = TicketManager.Instance.GetTimeUntilNextTicket();
                        // Example: 3 minutes 7 seconds until the next ticket gives a newline
                        // followed by "3 : 07", which is formatted into the localised string on
                        // the m_nextTicket target.
                        var str = "\n" + timeNeeded.Minutes.ToString("0") + " : " + timeNeeded.Seconds.ToString("00");
                        // Looked up every frame here rather than cached like m_localisedString.
                        var loc = m_nextTicket.target.gameObject.GetComponent<HLLocalisedString>();
                        loc.FormatString(str);
                    }

                    if (m_refillCost != null)
                    {
                        int cost = TicketManager.Instance.CalcRefillCost();
                        m_refillCost.Set(cost.ToString());
                    }
                }
            }
        }

        public void RefillTickets()
        {
            // Buys the number of tickets TicketManager calculates and prompts when funds are
            // short; the dialog closes right after the attempt, possibly before PurchaseComplete
            // runs.
            Vendor.PurchaseContext context = new Vendor.PurchaseContext("Ticket");
            context.PromptWhenShortOfFunds = true;
            context.PurchaseIndex = 0;
            context.Quantity = TicketManager.Instance.CalcRefillTicketsNumber();

            Vendor.Instance.AttemptPurchase(context, PurchaseComplete);

            Close();
        }

        /// <summary>
        /// Queues the refilled confirm page after the current one only when the purchase succeeded
        /// and tickets are now full; returns true in every case.
        /// </summary>
        public bool PurchaseComplete(bool success, PlayerStateWriter writer, Vendor.VendorContext context)
        {
            if(success && TicketManager.Instance.TicketsFull())
            {
                TicketsConfirm.SetRefilled(true);
                DialogSystem.Instance.EnqueuePageAfterCurrent(DialogPageIdentifier.ticketsconfirm);
            }

            return true;
        }

        public void WatchAdvert()
        {
            // Every page is closed before the advert purchase starts; on success TicketManager
            // records the watched advert through the purchase's state writer.
            if (Vendor.Instance.CanPurchaseWithIncentivisedAd())
            {
                DialogSystem.Instance.CloseAllPages();

                Vendor.PurchaseContext context = new Vendor.PurchaseContext("Ticket");
                context.PayWithIncentivisedAd = true;

                Vendor.Instance.AttemptPurchase(context, (success, writer, c) => 
                {
                    if (success)
                    {
                        TicketManager.Instance.WatchedAdvert(writer);
                    }

                    return true;
                });
            }
        }

        private void RefreshText()
        {
            if(s_currentEvent == null)
            {
                if (m_refillText != null)
                {
                    m_refillText.Set(true);
                }

                if (m_buy1TicketText != null)
                {
                    m_buy1TicketText.Set(false);
                }

                if (m_buyTicketsText != null)
                {
                    m_buyTicketsText.Set(false);
                }
            }
            else
            {
                if (m_refillText != null)
                {
                    m_refillText.Set(false);
                }

                // Example: an event costing 3 with 1 ticket held gives 2, so only the buy-tickets
                // text shows, formatted with "2"; a shortfall of 1 shows the buy-one text, and
                // zero or less hides all three texts.
                var ticketsNeeded = s_currentEvent.Cost - PlayerState.Instance.Tickets;

                if (m_buy1TicketText != null)
                {
                    m_buy1TicketText.Set(ticketsNeeded == 1);
                }

                if (m_buyTicketsText != null)
                {
                    m_buyTicketsText.Set(ticketsNeeded > 1);
                }

                if(m_buyTicketsText != null && ticketsNeeded > 1 && m_buyTicketsText.target != null)
                {
	                m_localisedString = m_localisedString ?? m_buyTicketsText.target.gameObject.GetComponent<HLLocalisedString>();
	                m_localisedString.FormatString(ticketsNeeded.ToString());
                }
            }
        }
    }
}
