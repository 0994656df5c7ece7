/*
 * Connects the turbo charge singleton to scene objects. It listens for OnTurboChargeModified and
 * fires one of two inspector UnityEvents in response. It also exposes the singleton's state as
 * properties and ready-formatted strings. Each getter queries the singleton afresh, and every
 * setter is empty, so assignments are discarded.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Lorsalio.Localisation;

namespace SonicDash.Gameplay
{
	public class TurboChargerHelper : MonoBehaviour
	{
		[SerializeField]
		UnityEvent m_onTurboChargeRewarded;
		[SerializeField]
		UnityEvent m_onTurboChargeRemoved;

		[SerializeField]
		bool m_editorTestInternetConnected = true;
		[SerializeField]
		bool m_editorTestAdReady = true;


		void Awake()
		{
			HLEventDispatch.RegisterInterest("OnTurboChargeModified", this);
		}
		
		/// <summary>
		/// Removes the registration made in Awake when this object is destroyed.
		/// </summary>
		void OnDestroy()
		{
			HLEventDispatch.UnregisterAllInterests(this);
		}

		void Event_OnTurboChargeModified()
		{
			// Nothing fires unless the user is permitted. When permitted, an active boost fires
			// the rewarded event and an expired boost fires the removed event.
			if (IsTurboChargerPermittedForThisUser)
			{
				if (HasTurboChargeAdditionalMultiplier)
				{
					if (m_onTurboChargeRewarded != null)
					{
						m_onTurboChargeRewarded.Invoke();
					}
				}
				else
				{
					if (m_onTurboChargeRemoved != null)
					{
						m_onTurboChargeRemoved.Invoke();
					}
				}
			}
		}

		public bool IsTurboChargerPermittedForThisUser
		{
			get
			{
				return MonoSingleton<TurboCharger>.Instance.IsTurboChargerPermittedForThisUser();
			}
			set {}
		}
		
		public bool IsTurboChargeAdReadyForThisUser
		{
			get
			{
				return MonoSingleton<TurboCharger>.Instance.IsTurboChargeAdReadyForThisUser();
			}
			set {}
		}

		public bool HasInternetConnection
		{
			get
			{
				return ServerDispatch.GetConnectionState() != ServerDispatch.ConnectionState.NoInternet;
			}
			set {}
		}

		public bool HasTurboChargeAdditionalMultiplier
		{
			get
			{
				return MonoSingleton<TurboCharger>.Instance.HasTurboChargeAdditionalMultiplier();
			}
			set {}
		}

		public float CurrentTurboChargeAdditionalMultiplier
		{
			get
			{
				return MonoSingleton<TurboCharger>.Instance.GetCurrentTurboChargeAdditionalMultiplier();
			}
			set {}
		}

		public bool IsCurrentTurboChargeAdditionalMultiplierAtMaximum
		{
			get
			{
				return MonoSingleton<TurboCharger>.Instance.IsCurrentTurboChargeAdditionalMultiplierAtMaximum();
			}
			set {}
		}

		/// <summary>
		/// This is also true when no boost is active, because the maximum check returns false then.
		/// </summary>
		public bool IsCurrentTurboChargeAdditionalMultiplierBelowMaximum
		{
			get
			{
				return !IsCurrentTurboChargeAdditionalMultiplierAtMaximum;
			}
			set {}
		}

		public string CurrentTurboChargeAdditionalMultiplierString
		{
			get
			{
				if(HasTurboChargeAdditionalMultiplier)
				{
					// A boost of 2 shows as "+2". float.ToString uses the current culture, so
					// decimals may be written with a comma.
					return string.Format("+{0}", CurrentTurboChargeAdditionalMultiplier.ToString());
				}

				return string.Empty;
			}
			set {}
		}

		public string TurboChargeTimeRemainingString
		{
			get
			{
				TimeSpan remainingTime = MonoSingleton<TurboCharger>.Instance.GetRemainingTurboChargeTime();
				return TimeDisplayUtility.FormatTimeRemainingSimple(remainingTime);
			}
			set {}
		}

		public string BaseGlobalMultiplier
		{
			get
			{
				float currentMultiplier = PlayerState.Instance.GlobalMultiplier;
				return string.Format("x{0}", currentMultiplier.ToString());
			}
			set {}
		}

		public string BoostedGlobalMultiplierString
		{
			get
			{
				float currentMultiplier = PlayerState.Instance.GlobalMultiplier;
				// When no boost is active it adds 0, so the result matches BaseGlobalMultiplier.
				// For example, a global multiplier of 3 plus a boost of 2 gives "x5".
				currentMultiplier += CurrentTurboChargeAdditionalMultiplier;
				return string.Format("x{0}", currentMultiplier.ToString());
			}
			set {}
		}
	}
}
