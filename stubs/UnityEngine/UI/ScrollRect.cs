/*
 * Engine stand-in: a scrolling list as a plain state holder. Setting the position calls
 * onValueChanged's listeners when it changes; the content is not moved (there is no layout).
 */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Vector2 m_normalizedPosition = new Vector2(0.0f, 1.0f);
        private ScrollRectEvent m_onValueChanged = new ScrollRectEvent();

        public RectTransform content { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return m_normalizedPosition; }
            set
            {
                if (value.x != m_normalizedPosition.x || value.y != m_normalizedPosition.y)
                {
                    m_normalizedPosition = value;
                    m_onValueChanged.Invoke(value);
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get { return m_normalizedPosition.y; }
            set { normalizedPosition = new Vector2(m_normalizedPosition.x, value); }
        }
    }
}
