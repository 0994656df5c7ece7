/*
 * Sends one FTUE step telemetry record, built from a serialized step ID, name and priority, each
 * time TriggerFTUEActionTelemetryEvent is called, including when FTUEManager calls it. CanSend
 * gates the send on the object being active, both strings being set and, optionally, an FTUE phase
 * being active. FTUEManager's record of step IDs already sent also gates it. When OnlyTriggerOnce
 * is set, the step ID is handed to FTUEManager's pending list, so later calls on any component
 * with the same ID are skipped.
 */
using UnityEngine;
using SonicDash;

namespace SonicDash.FTUE
{
	/// <summary>
	/// Sends an action telemetry when invoked.
	/// </summary>
	public class FTUEActionTelemetryEvent : MonoBehaviour 
	{
		[SerializeField] private string             m_StepID;
		public string StepID
		{
			get{ return m_StepID; }
			set{ m_StepID = value; }
		}

		[SerializeField] private string             m_StepName;
		public string StepName
		{
			get{ return m_StepName; }
			set{ m_StepName = value; }
		}

		[SerializeField] private int                m_EventPriority;
		public int			EventPriority
		{
			get{ return m_EventPriority; }
			set{ m_EventPriority = value; }
		}

		[SerializeField] private bool 			    m_OnlyTriggerOnce = true;
		public bool			OnlyTriggerOnce
		{
			get{ return m_OnlyTriggerOnce; }
			set{ m_OnlyTriggerOnce = value; }
		}

        [SerializeField] private bool               m_requiresFTUEToBeActive = true;
        public bool RequiresFTUEToBeActive
        {
            get{ return m_requiresFTUEToBeActive; }
            set{ m_requiresFTUEToBeActive = value; }
        }

        /// <summary>
        /// Bit mask of FTUEManager.Phase values; CanSend passes the check when any of these phases
        /// is currently active.
        /// </summary>
        [SerializeField, BitMask(typeof(FTUEManager.Phase))]   
        private FTUEManager.Phase m_PhasesToSendOn;
        public FTUEManager.Phase PhaseToSendOn
        {
            get { return m_PhasesToSendOn; }
            set { m_PhasesToSendOn = value; }
        }

        /// <summary>
        /// Every check must pass for a send; only null strings are rejected here, so an empty step
        /// ID or name still passes.
        /// </summary>
        private bool CanSend()
        {
            if (!gameObject.activeInHierarchy)
                return false;
            if (m_StepID == null || m_StepName == null)
            {
                return false;
            }
            // if we should be sending this when FTUE is active, and FTUE is not active, return false.
            if (m_requiresFTUEToBeActive && !FTUEManager.Instance.IsAnyPhaseActive(m_PhasesToSendOn))
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// The duplicate check covers IDs already saved to player state and IDs still pending in
		/// FTUEManager.
		/// </summary>
		public void TriggerFTUEActionTelemetryEvent()
		{
			// FTUE need to be running and the button should also be active
			if (CanSend() && !FTUEManager.Instance.HasTelemetryEventBeenSent(m_StepID))
			{
				SonicDash.Analytics.Telemetry.A1_LogFTUEEvent(m_StepID, m_StepName, m_EventPriority);
				// With OnlyTriggerOnce false the ID is never recorded, so every qualifying call
				// sends again.
				if (m_OnlyTriggerOnce)
				{
					FTUEManager.Instance.LogFTUITelemetryEvent(StepID);
				}
			}
		}
	}
}
