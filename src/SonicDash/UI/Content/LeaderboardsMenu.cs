using UnityEngine;

namespace SonicDash.UI.Content
{
    public class LeaderboardsMenu : MenuPage
    {
        public static LeaderboardsMenu Instance
        {
            get;
            private set;
        }

        public bool IsAddFriendAvailable
        {
            get
            {
                return ServerDispatch.IsAddFriendAvailable();
            }
            set
            {

            }
        }

        //Hold a reference to the UI controller for the game mode Leaderboards
        [SerializeField]
        public LeaderboardUIController m_leaderboardUIController;

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        /// <summary>
        /// Function that's called when the Menu page is showing
        /// </summary>
        public override void Show(object parameters)
        {
            base.Show(parameters);
            if (!OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.info))
            {
                OverlaySystem.Instance.ShowPage(OverlayPageIdentifier.info);
            }

            MonoSingleton<LeaderboardController>.Instance.RequestFetchFriendsLeaderboard(0f);
        }

        public override void Hide()
        {
            base.Hide();

            if(MenuSystem.Instance.NextPageID == 1595532785)
            {
                OverlaySystem.Instance.HidePage(OverlayPageIdentifier.info);
            }

        }


    }
}
