/*
 * Debug button that signs out of Google Play when logged in and otherwise starts a login, with its
 * log-in and log-out labels kept in line with the state. The labels are refreshed on enable, and
 * again when the login success event arrives through the registration made in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;

namespace SonicDash.DebugMenu
{
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class GooglePlayButtonHandler : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_logInText;

		[SerializeField]
		private GameObject m_logOutText;

		[SerializeField]
		private bool m_onlyShowIfLoggedOut = false;

		//-------------------------------------------------------------------------
		public void Click()
		{	
			if (SLPluginSocial.IsGooglePlayLoggedIn())
			{
				// Only logout changes the labels here. After a login call, the labels change once
				// the success event calls OnEnable.
				SLPluginSocial.GooglePlayLogout();
				if (m_logInText != null)
				{
					m_logInText.SetActive(true);
				}
				if (m_logOutText != null)
				{
					m_logOutText.SetActive(false);
				}
			}
			else
			{
				SLPluginSocial.GooglePlayLogin();
			}
		}

		protected void Awake()
		{
			HLEventDispatch.RegisterInterest("OnSocialLoginSuccess", this);
		}

        protected void OnDestroy()
        {
            HLEventDispatch.UnregisterAllInterests(this);
        }

        protected void OnEnable()
        {
            bool isLoggedIn = SLPluginSocial.IsGooglePlayLoggedIn();
            if (m_logInText != null)
			{
				m_logInText.SetActive(!isLoggedIn);
			}
			if (m_logOutText != null)
			{
				m_logOutText.SetActive(isLoggedIn);
			}

            // When this flag is set, the whole button hides once the player is logged in,
            // including after a login success event.
            if(m_onlyShowIfLoggedOut && isLoggedIn)
            {
                gameObject.SetActive(false);
            }
		}

        /// <summary>
        /// Reuses OnEnable so that a successful login refreshes the labels and the hide check in
        /// one place.
        /// </summary>
        void Event_OnSocialLoginSuccess(SLSocialUser user)
        {
            OnEnable();
        }
	}
}
