/*
 * Engine stand-in: the UI drop-shadow effect. ModifyMesh copies the vertices, moved by the effect
 * distance and coloured with the effect colour (its alpha scaled by the graphic's), ahead of the
 * originals, so the shadow is drawn first.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0.0f, 0.0f, 0.0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1.0f, -1.0f);
        public bool useGraphicAlpha { get; set; } = true;

        protected Shadow()
        {
        }

        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex original = verts[i];
                verts.Add(original);
                UIVertex shadow = original;
                shadow.position = new Vector3(original.position.x + x, original.position.y + y, original.position.z);
                Color32 shadowColor = color;
                if (useGraphicAlpha)
                {
                    shadowColor.a = (byte)(shadowColor.a * original.color.a / 255);
                }
                shadow.color = shadowColor;
                verts[i] = shadow;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
