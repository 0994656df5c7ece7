using Lorsalio;
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SonicDash.FTUE
{
    public class FTUESequence : MonoBehaviour
    {
        /// <summary>
        /// Sequence event.
        /// </summary>
        [Serializable]
        public class FTUESequenceEvent : UnityEvent<BaseEventData> { }

        [SerializeField]
        private FTUEManager.Phase m_activePhase;	// which phase must be active for the steps to be triggered
        [SerializeField]
        [BitMask(typeof(FTUEManager.Phase))]
        private FTUEManager.Phase m_PhasesInactiveOn;	// which phases must not be active for the steps to be triggered
        [SerializeField]
        private bool m_autoCompletePhase;		// if the step will auto trigger completion of the phase associated with this sequence
        [SerializeField]
        private FTUESequenceEvent m_onSequenceStart;	// will be called when the sequence starts
        [SerializeField]
        private FTUESequenceEvent m_onSequenceComplete;	// will be called when all the steps are complete
        [SerializeField]
        private FTUESequenceEvent m_onSequenceWaiting;	// will be called if the player is waiting for the sequence to be triggered

        [SerializeField]
        private FTUESequenceStep[] m_steps;             // what order the steps should be completed in
        private int m_currentStepIndex;
        private bool m_stepActive;
        private bool m_seqenceActive;

        // Event registration
        private void OnEnable()
        {
            HLEventDispatch.RegisterInterest("OnPhaseStart", this);
            HLEventDispatch.RegisterInterest("OnPhaseComplete", this);

            // Start a step list if the phase is already active
            if (FTUEManager.Instance.IsPhaseActive(m_activePhase) && !FTUEManager.Instance.IsAnyPhaseActive(m_PhasesInactiveOn))
            {
                StartSequence();
            }
            else
            {
                if (!FTUEManager.Instance.IsPhaseComplete(m_activePhase))
                {
                    m_onSequenceWaiting.Invoke(null);
                }
            }
        }

        protected void OnDestroy()
        {
            HLEventDispatch.UnregisterAllInterests(this);
        }

        // If a phase start message comes in then check if it is this one
        private void Event_OnPhaseStart()
        {
            // Start a step list if not already in one
            if (FTUEManager.Instance.IsPhaseActive(m_activePhase) && !FTUEManager.Instance.IsAnyPhaseActive(m_PhasesInactiveOn) && !m_seqenceActive)
            {
                StartSequence();
            }
        }

        // Handle phase complete messages
        private void Event_OnPhaseComplete()
        {
            // if complete is for the current phase, make sure to complete the sequence
            if (!FTUEManager.Instance.IsPhaseActive(m_activePhase) && !FTUEManager.Instance.IsAnyPhaseActive(m_PhasesInactiveOn) && m_seqenceActive)
            {
                m_onSequenceComplete.Invoke(null);
                m_seqenceActive = false;
                m_stepActive = false;
            }
        }

        // Start a step list
        private void StartSequence()
        {
            m_currentStepIndex = 0;
            m_stepActive = false;
            m_seqenceActive = true;

            m_onSequenceStart.Invoke(null);

            // if ready to start a step, and not doing so, and there is a step, start the step
            if ((m_steps.Length > 0) && (m_steps[0] != null))
            {
                m_steps[0].StartStep();
                m_stepActive = true;
            }
        }

        // complete the sequence and report to the FTUE manager if the player is flagged to do so
        private void CompleteSequence()
        {
            m_seqenceActive = false;

            m_onSequenceComplete.Invoke(null);

            if (m_autoCompletePhase)
            {
                FTUEManager.Instance.CompletePhase(m_activePhase, false);
            }
        }

        private void Update()
        {
            if (m_seqenceActive)
            {
                //if a step is in progress, don't move to the next one
                if (m_currentStepIndex < m_steps.Length)
                {
                    // if a step is active check if the step has been marked as complete
                    if (m_stepActive)
                    {
                        if (m_steps[m_currentStepIndex].IsComplete)
                        {
                            m_stepActive = false;
                            ++m_currentStepIndex;

                            // complete the sequence if there are no more steps
                            if (m_currentStepIndex >= m_steps.Length)
                            {
                                CompleteSequence();
                            }
                        }
                    }
                    // if not ready to step but a step is avaliable, advance to it
                    else
                    {
                        if (m_steps[m_currentStepIndex] != null)
                        {
                            m_steps[m_currentStepIndex].StartStep();
                            m_stepActive = true;
                        }
                    }
                }
            }
        }

        // debug function
        public void Complete()
        {
            if (m_seqenceActive)
                CompleteSequence();
        }
    }
}
