/*
 * Dialog for a league ranking inbox item: Setup stores the item, and Show fills the description
 * text and loads the rank icon from its new rank. Setup must run before Show, because Show reads
 * the stored item.
 */
using UnityEngine;
using UnityEngine.UI;
using SonicDash.UI.Content;
using SonicDash.Inventory;

namespace SonicDash.UI
{
    public class LeagueRankingDialog : DialogPage
    {
        InboxManager.InboxItem m_myItem;

        [SerializeField]
        private Image m_rankIcon;

        [SerializeField]
        private Text m_infoText;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show(object parameters)
        {
            base.Show(parameters);
            // Either UI reference may be left unassigned in the inspector, and that part is then
            // skipped.
            if (m_infoText != null)
            {
                m_infoText.text = m_myItem.DescriptionString;
            }

            if (m_rankIcon != null)
            {
                LeaderboardController.LoadRankIcon(m_rankIcon, m_myItem.NewRank);
            }
        }

        public void Setup(InboxManager.InboxItem myItem)
        {
            m_myItem = myItem;
        }
    }
}
