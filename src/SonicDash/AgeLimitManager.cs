/*
 * The age gate: whether the player's age is known and old enough, and which features are kept
 * from younger players. Setting the age stores it and raises "PlayersAgeSet".
 */
using UnityEngine;

namespace SonicDash.AgeLimit
{
    public class AgeLimitManager : MonoSingleton<AgeLimitManager>
    {
        [SerializeField]
        private int m_minimumAge = 13;

        [SerializeField]
        private string[] m_featuresBlockedWhenTooYoung = { "InterstitialAdverts" };

        public bool AgeNotSet
        {
            get { return PlayerState.Instance == null || PlayerState.Instance.PlayersAge < 0; }
        }

        public bool IsOldEnough
        {
            get { return !AgeNotSet && PlayerState.Instance.PlayersAge >= m_minimumAge; }
        }

        protected override void Awake()
        {
            base.Awake();
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
        }

        public bool IsFeatureBlocked(string feature)
        {
            return !IsOldEnough && System.Array.IndexOf(m_featuresBlockedWhenTooYoung, feature) >= 0;
        }

        public void SetPlayersAge(int age)
        {
            using (PlayerStateWriter writer = new PlayerStateWriter("Players age set"))
            {
                writer.PlayerState.SetPlayersAge(age);
                HLEventDispatch.GenerateEvent("PlayersAgeSet", writer);
            }
        }

        // A loaded player whose age is known has it applied as if just set.
        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            if (!AgeNotSet)
            {
                using (PlayerStateWriter writer = new PlayerStateWriter("Players age loaded"))
                {
                    HLEventDispatch.GenerateEvent("PlayersAgeSet", writer);
                }
            }
        }
    }
}
