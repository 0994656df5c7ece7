/*
 * Engine stand-in: the base of the UI mesh effects. It finds the graphic on its object; the
 * effect's ModifyMesh changes a VertexHelper's vertices when the graphic is rebuilt, which
 * switching the effect on or off brings about.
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

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        protected override void OnDisable()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
            base.OnDisable();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
