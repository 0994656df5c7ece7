/*
 * Engine stand-in: the base of the UI mesh effects. It finds the graphic on its object; the
 * effect's ModifyMesh changes a VertexHelper's vertices.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        private Graphic m_graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_graphic == null)
                {
                    m_graphic = GetComponent<Graphic>();
                }
                return m_graphic;
            }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
