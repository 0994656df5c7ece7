/*
 * Drives the confirm page that follows a ticket change, showing either the refilled message or the
 * tickets-full message. SetRefilled must run before the page opens: it stores the mode in a static
 * flag and sets the localised title that m_title exposes. TicketsDialog calls it with false when
 * tickets are found full while the dialog is open, and with true after a purchase that leaves
 * tickets full. ShowInfo then turns on one of the two text references and turns the other off,
 * skipping any left unassigned.
 */
using Prime31;
using Sirenix.OdinInspector;
using UnityEngine;
using Lorsalio.Localisation;

namespace SonicDash.UI
{
    public class TicketsConfirm : MonoSingleton<TicketsConfirm>
    {
        //-------------------------------------------------------------------------
        // Serialised Data Members
        //-------------------------------------------------------------------------

        [SerializeField]
        private PropertyReference m_refilledText;            /// <summary>
                                                             /// Refer to text property that shows refilled message.
                                                             /// </summary>
        [SerializeField]
        private PropertyReference m_maximumText;             /// <summary>
                                                             /// Refer to text property that shows full message.
                                                             /// </summary>

        //-------------------------------------------------------------------------
        // Member Data
        //-------------------------------------------------------------------------

#pragma warning disable 414
        private static bool s_refilled = false;      /// <summary>
                                                     /// Represent the current mode for confirm dialog.
                                                     /// </summary>
        public static string s_title = string.Empty;
#pragma warning restore 414

        [DefaultPropertyValue("Ticket Dialog Title")]
        public string m_title
        {
            get { return s_title; }
            set {}
        }

        /// <summary>
        /// Static, so the mode and title can be set before the page is opened and without a
        /// reference to an instance.
        /// </summary>
        public static void SetRefilled(bool refilled)
        {
            s_refilled = refilled;

            if(s_refilled == true)
                s_title = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_TICKET_REFILLED);
            else
                s_title = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_TICKET_FULL);
        }

        public void ShowInfo()
        {
            if(s_refilled == true)
            {
                if (m_refilledText != null)
                    m_refilledText.Set(true);

                if (m_maximumText != null)
                    m_maximumText.Set(false);
            }
            else
            {
                if (m_refilledText != null)
                    m_refilledText.Set(false);

                if(m_maximumText != null)
                    m_maximumText.Set(true);
            }
        }
    }
}
