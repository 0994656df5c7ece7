/*
 * Engine stand-in: a renderer as a plain state holder. Asking for its material gives it its own
 * blank one, as the engine makes a per-renderer copy.
 */
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_material;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (m_material == null)
                {
                    m_material = new Material();
                }
                return m_material;
            }
            set { m_material = value; }
        }
    }
}
