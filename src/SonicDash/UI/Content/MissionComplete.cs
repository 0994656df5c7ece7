namespace SonicDash.UI.Content
{
    public class MissionComplete : OverlayPage
    {
        // If this is true, Chain A was the last completed chain. If it's false, Chain B/C was the last completed chain.
        public bool ChainA
        {
            get;
            private set;
        }

        public void Refresh()
        {
            if (MonoSingleton<Missions.MissionManager>.Instance != null)
            {
                ChainA = MonoSingleton<Missions.MissionManager>.Instance.LastCompleteChainA();
            }
        }
    }
}
