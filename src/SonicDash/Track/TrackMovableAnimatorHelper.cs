/*
 * Sets HaveConfirmation on the TrackMovable of the parent object, letting a distance-activated
 * enemy start moving. It does nothing if the parent has none.
 */
using UnityEngine;
using SonicDash;

namespace SonicDash.Track
{
    public class TrackMovableAnimatorHelper : MonoBehaviour
    {
        private TrackMovable m_tMovable;

        public void StartMoving()
        {
            if (m_tMovable != null)
            {
                m_tMovable.HaveConfirmation = true;
            }
        }

        void Start()
        {
            m_tMovable = transform.parent.GetComponent<TrackMovable>();
        }
    }
}
