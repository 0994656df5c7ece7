/*
 * Engine stand-in: a 2D rectangle from a corner and a size.
 */
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float x, float y, float width, float height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        /// <summary>
        /// All four values are read-only in this stub, whereas Unity's Rect lets x, y, width and
        /// height be set.
        /// </summary>
        public float x
        {
            get { return m_x; }
        }

        public float y
        {
            get { return m_y; }
        }

        public float width
        {
            get { return m_width; }
        }

        public float height
        {
            get { return m_height; }
        }
    }
}
