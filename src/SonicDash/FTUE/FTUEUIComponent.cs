using Lorsalio;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SonicDash.FTUE
{
	// allows activating and deactivating UI compontents based on FTUE phase
	public class FTUEUIComponent : MonoBehaviour
	{
        [Serializable]
		public class FTUEUIComponentEvent : UnityEvent<BaseEventData> { }

        [SerializeField]
        [BitMask( typeof( FTUEManager.Phase ) )]
		private FTUEManager.Phase		m_PhasesActiveOn;						// which of the phases this component is to be active on
        [SerializeField]
		private Boolean					m_ActiveIfReplayingGameplayTutorial;	// allows showing tutorial message if replaying the tutorial even if it has been completed before
        [SerializeField]
		private FTUEUIComponentEvent	m_onActivate;							// called if component is to be enabled for the active phase
        [SerializeField]
		private FTUEUIComponentEvent	m_onDeactivate;							// called if component is to be disabled for the terminates phase
        [SerializeField]
		private FTUEUIComponentEvent	m_onWaiting;							// called if UI component is waiting to be triggered, use this point to disable anything set active in the editor

		private Boolean					m_active;								// is the component active

		protected void Awake()
		{
			HLEventDispatch.RegisterInterest("OnPhaseStart", this);
			HLEventDispatch.RegisterInterest("OnPhaseComplete", this);
			HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this, HLEventDispatch.Priority.Lowest);
		}

		// for initial activations as well as phase changes
		public void UpdateActivation()
		{
			// if not the currently active phase, disable
			Boolean shouldBeActive = ShouldBeActive();

			if (m_active != shouldBeActive)
			{
				if (shouldBeActive && m_onActivate != null)
				{
					m_onActivate.Invoke(null);
					m_active = shouldBeActive;
				}
				else if (!shouldBeActive && m_onDeactivate != null)
				{
					m_onDeactivate.Invoke(null);
					m_active = shouldBeActive;
				}
			}
			else
			{
				// If we should be waiting, notify
				if (ShouldBeWaiting())
				{
					m_onWaiting.Invoke(null);
				}
			}
		}

		private Boolean ShouldBeActive()
		{
			if (IsPartOfPhase())
				return true;

			if (m_ActiveIfReplayingGameplayTutorial && FTUEManager.Instance.GetIsReplayingTutorial())
				return true;

			return false;
		}

		private Boolean ShouldBeWaiting()
		{
			if (IsWaiting())
				return true;

			return false;
		}

		// update when enabling
		protected void OnEnable()
		{
			UpdateActivation();
		}

		protected void OnDestroy()
		{
			HLEventDispatch.UnregisterAllInterests(this);
		}

		public void ResetAndRevaluate()
		{
			m_active = false;
			UpdateActivation();
		}

		// is this component part of the current FTUE phase
		private Boolean IsPartOfPhase()
		{
			// Not during selection processing
			if (PlayerState.Instance == null)
				return false;

			return FTUEManager.Instance.IsAnyPhaseActive(m_PhasesActiveOn);
		}

		// waiting if none of the phases are active
		private bool IsWaiting()
		{
			// Not during selection processing
			if (PlayerState.Instance == null)
				return false;

			// if a phase is active, not waiting even if the trigger is not valid for it
			if (FTUEManager.Instance.IsAnyPhaseActive(m_PhasesActiveOn))
				return false;

			// just ignore if its done
			if (FTUEManager.Instance.IsAnyPhaseComplete(m_PhasesActiveOn))
				return false;

			return true;
		}

		// recheck enabling based on phase
		private void Event_OnPhaseStart()
		{
			Boolean shouldBeActive = ShouldBeActive();

			if (!m_active && shouldBeActive)
			{
				if (m_onActivate != null)
				{
					m_onActivate.Invoke(null);
					m_active = true;
				}
			}
		}

		// recheck enulling based on phase
		private void Event_OnPhaseComplete()
		{
			Boolean shouldBeActive = ShouldBeActive();

			if (m_active && !shouldBeActive)
			{
				if (m_onDeactivate != null)
				{
					m_onDeactivate.Invoke(null);
					m_active = false;
				}
			}
		}

		// playerstate load complete
		private void Event_PlayerStateLoadComplete( PlayerState state )
		{
			ResetAndRevaluate();
		}
	}
}
