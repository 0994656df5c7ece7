/*
 * Engine stand-in: missing art, a blank placeholder material that keeps the colours set on it.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            m_colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return m_colors.TryGetValue(name, out value) ? value : new Color(0.0f, 0.0f, 0.0f, 0.0f);
        }
    }
}
