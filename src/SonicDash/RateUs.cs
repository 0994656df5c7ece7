/*
 * The game's store listing: the rate-us and update prompts send the player to StoreURL, the
 * store page of the running application.
 */
using UnityEngine;

namespace SonicDash
{
    public class RateUs : MonoSingleton<RateUs>
    {
        [SerializeField]
        private string m_storeURL = string.Empty;

        public string StoreURL
        {
            get { return m_storeURL; }
        }
    }
}
