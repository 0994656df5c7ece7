/*
 * Exposes VIP status and remaining VIP time for reading, returning false or an empty string when
 * no VipManager instance exists; the private setters do nothing.
 */
using System;
using UnityEngine;

namespace SonicDash.Vip
{
	public class VipChecker : MonoBehaviour
	{
		public bool IsVip
		{
			get
			{
				// Casting to UnityEngine.Object uses Unity's equality, so a destroyed instance
				// also compares as null.
				if ((UnityEngine.Object)MonoSingleton<VipManager>.Instance != (UnityEngine.Object)null)
				{
					return MonoSingleton<VipManager>.Instance.IsVip;
				}
				return false;
			}
			private set
			{
			}
		}

		public bool IsNotVip
		{
			get
			{
				return !IsVip;
			}
			private set
			{
			}
		}

		public string VipTime
		{
			get
			{
				if ((UnityEngine.Object)MonoSingleton<VipManager>.Instance != (UnityEngine.Object)null && MonoSingleton<VipManager>.Instance.IsVip)
				{
					DateTime d = PlayerState.Instance.VipSubscriptionDate.AddHours(PlayerState.Instance.VipDurationHours);
					TimeSpan timespan = d - HLTime.GetCurrentTime().CurrentTime;
					return TimeDisplayUtility.FormatTimeRemaining(timespan);
				}
				return string.Empty;
			}
			private set
			{
			}
		}
	}
}
