/*
 * Shows an inbox badge while the inbox manager reports items, and mirrors that state onto an
 * optional button callout. Update works out whether items exist and sets the badge; LateUpdate
 * then switches the callout only when that result changes.
 */
using UnityEngine;

namespace SonicDash.UI.Content
{
    public class InboxNotification : MonoBehaviour
    {
        [SerializeField] 
        private GameObject m_notificationElement;

        [SerializeField]
        GameObject m_inboxButtonCallout;

        /// <summary>
        /// The active flag tracks the callout's last set state and the needed flag holds Update's
        /// latest result; comparing them limits SetActive calls to transitions.
        /// </summary>
        bool m_inboxCalloutActive;
        bool m_inboxCalloutNeeded;
        //-------------------------
        public int NumInboxItems
        {
            get
            {
                // Reports 0 when no inbox manager exists.
                if (MonoSingleton<Inventory.InboxManager>.Instance != null)
                {
                    return MonoSingleton<Inventory.InboxManager>.Instance.NumItems;
                }
                else
                {
                    return 0;
                }
            }
            set { }
        }
        //----------------------------
        //-------------------------
        private void Update()
        {
            // With no manager or no badge object, the needed flag keeps its previous value.
            if (MonoSingleton<Inventory.InboxManager>.Instance != null && m_notificationElement != null)
            {
                if (MonoSingleton<Inventory.InboxManager>.Instance.NumItems > 0)
                {
                    m_notificationElement.SetActive(true);
                    m_inboxCalloutNeeded = true;
                }
                else
                {
                    m_notificationElement.SetActive(false);
                    m_inboxCalloutNeeded = false;
                }
            }
        }

        private void LateUpdate()
        {
            //  lateupdate to check to see if overlay is active, since we dont update it every frame, only when it is opened.            

            if (m_inboxButtonCallout != null)
            {
                if (m_inboxCalloutNeeded && !m_inboxCalloutActive)
                {
                    m_inboxButtonCallout.SetActive(true);
                    m_inboxCalloutActive = true;
                }

                if (m_inboxCalloutActive && !m_inboxCalloutNeeded)
                {
                    m_inboxButtonCallout.SetActive(false);
                    m_inboxCalloutActive = false;
                }
            }
        }
    }
}
