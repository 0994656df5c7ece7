/*
 * Engine stand-in: a slider as a plain state holder. Its value stays within minValue..maxValue
 * (whole numbers if asked); setting it calls onValueChanged's listeners when it changes, as a drag
 * of the handle would.
 */
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_value;
        private SliderEvent m_onValueChanged = new SliderEvent();

        public float minValue { get; set; } = 0.0f;
        public float maxValue { get; set; } = 1.0f;
        public bool wholeNumbers { get; set; }

        public SliderEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        public float value
        {
            get { return m_value; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers)
                {
                    clamped = (float)Math.Round(clamped);
                }
                if (clamped != m_value)
                {
                    m_value = clamped;
                    m_onValueChanged.Invoke(clamped);
                }
            }
        }
    }
}
