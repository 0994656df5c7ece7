/*
 * A UI mesh effect that bends a graphic's vertices along a circular arc. ModifyMesh takes the
 * triangle stream, ModifyVertices maps each vertex's x to an angle on a circle below the graphic,
 * and the bent stream replaces the mesh. The mode fixes the angle, the radius or both, and derives
 * any free one from the mesh width.
 */
using System.Collections.Generic;

namespace Lorsalio.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	[AddComponentMenu("UI/Effects/Arc", 19)]
	public class Arc : BaseMeshEffect
	{
		public enum Mode
		{
			ForceAngle,
			ForceRadius,
			ForceBoth,
		}
		
		[SerializeField] private Mode m_mode = Mode.ForceAngle;
		[SerializeField] private float m_angle = 0f;
		[SerializeField] private float m_radius = 10f;
		
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			
			List<UIVertex> stream = new List<UIVertex>();
			vh.GetUIVertexStream(stream);
			ModifyVertices(stream);
			vh.Clear();
			vh.AddUIVertexTriangleStream(stream);
		}
		
		public void ModifyVertices (List<UIVertex> verts)
		{
			// Angles under one degree are skipped unless the radius is forced, because
			// ForceAngle's radius = trueWidth / angle grows without bound as the angle nears zero.
			if (graphic == null || (m_mode != Mode.ForceRadius && Mathf.Abs(m_angle) < 1f))
				return;

			// Determine width
			float minWidth = float.MaxValue, maxWidth = float.MinValue;
			for(int i = 0; i < verts.Count; i++)
			{
				UIVertex traverse = verts[i];
				float width = traverse.position.x;
				minWidth = width < minWidth ? width : minWidth;
				maxWidth = width > maxWidth ? width : maxWidth;
			}
			float trueWidth = maxWidth - minWidth;
			
			Vector2 pivot = graphic.rectTransform.pivot;
			float angle, radius;
			switch(m_mode)
			{
				case Mode.ForceAngle: 
					angle = m_angle * Mathf.Deg2Rad;
					radius = trueWidth / angle;
					break;
				case Mode.ForceRadius:
					radius = m_radius;
					angle = trueWidth / radius;
					break;
				case Mode.ForceBoth:
					default:
					angle = m_angle * Mathf.Deg2Rad;
					radius = m_radius;
					break;
			}

			for(int i = 0; i < verts.Count; i++)
			{ 
				UIVertex traverse = verts[i];
				
				// Distance is measured from the pivot's x within the width, so with pivot 0.5, 90°
				// and trueWidth 100, the right edge (distance 50) maps to 45° and the centre to
				// 0°.
				float distance = (traverse.position.x - (minWidth + pivot.x * trueWidth));
				float inner_angle = angle * (distance/trueWidth);
				float y2 = radius + traverse.position.y;
				
				traverse.position.x = y2 * Mathf.Sin (inner_angle);
				traverse.position.y = y2 * Mathf.Cos (inner_angle) - radius;
				verts[i] = traverse;			
			}
		}
	}
}
