using Lorsalio;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;




///////////////////////////////////////
// Basic FTUE Step Script
// 
namespace SonicDash.FTUE
{
    public class FTUESequenceStep : MonoBehaviour
    {
        [Serializable]
        public class FTUESequenceStepEvent : UnityEvent<BaseEventData> { }

        [SerializeField]
        private FTUESequenceStepEvent m_onStart;                // event passed as part of the interface to start/end the phase
        [SerializeField]
        private FTUESequenceStepEvent m_onComplete;              // event passed as part of the interface to start/end the phase

        private bool m_active;		// if this tutorial step is currrently active

        // notify the step it's started
        public void StartStep()
        {
            this.IsComplete = false;
            m_active = true;

            m_onStart.Invoke(null);
        }

        // is the step complete
        public bool IsComplete { get; private set; }

        // notify the step it's complete
        public void Complete()
        {
            if (m_active)
            {
                this.IsComplete = true;
                m_active = false;

                m_onComplete.Invoke(null);
            }
        }

        // reset the step
        public void Reset()
        {
            this.IsComplete = false;
        }
    }
}
