/*
 * Engine stand-in: the base of the UI graphics as a plain state holder (colour, material). Nothing
 * is drawn, but a graphic whose look changes (switched on, a new colour, text or picture) is
 * rebuilt before the frame is drawn, as the engine does: its mesh, a quad over its rect, is handed
 * to each mesh effect on its object (ModifyMesh), in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        protected static Mesh s_Mesh;

        private static readonly List<Graphic> s_dirty = new List<Graphic>();

        private Color m_color = Color.white;
        // The mesh as last built, as the canvas would draw it.
        private readonly List<UIVertex> m_vertices = new List<UIVertex>();

        public virtual Color color
        {
            get { return m_color; }
            set
            {
                if (!m_color.Equals(value))
                {
                    m_color = value;
                    SetVerticesDirty();
                }
            }
        }

        public virtual Material material { get; set; }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetVerticesDirty();
        }

        public virtual void SetVerticesDirty()
        {
            if (isActiveAndEnabled && !s_dirty.Contains(this))
            {
                s_dirty.Add(this);
            }
        }

        // The canvas update: each graphic changed since the last one gets its mesh again.
        internal static void RebuildDirty()
        {
            Graphic[] dirty = s_dirty.ToArray();
            s_dirty.Clear();
            foreach (Graphic graphic in dirty)
            {
                if (graphic != null && graphic.isActiveAndEnabled)
                {
                    graphic.Rebuild();
                }
            }
        }

        internal static void Reset()
        {
            s_dirty.Clear();
        }

        private void Rebuild()
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0.0f, 0.0f, 0.0f, 0.0f);
            Vector3[] corners = { new Vector3(r.x, r.y, 0.0f), new Vector3(r.x, r.y + r.height, 0.0f), new Vector3(r.x + r.width, r.y + r.height, 0.0f), new Vector3(r.x + r.width, r.y, 0.0f) };
            List<UIVertex> quad = new List<UIVertex>();
            foreach (int corner in new[] { 0, 1, 2, 2, 3, 0 })
            {
                quad.Add(new UIVertex { position = corners[corner], color = color });
            }
            VertexHelper vh = new VertexHelper();
            vh.AddUIVertexTriangleStream(quad);
            foreach (BaseMeshEffect effect in gameObject.GetComponents<BaseMeshEffect>())
            {
                effect.ModifyMesh(vh);
            }
            vh.GetUIVertexStream(m_vertices);
        }
    }
}
