/*
 * A mesh effect that shears the graphic about its vertex centroid. Each vertex moves horizontally
 * by its vertical offset times m_horizontal, and vertically by its horizontal offset times
 * m_vertical.
 */
using System.Collections.Generic;

namespace Lorsalio.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	
	[AddComponentMenu("UI/Effects/Shear", 18)]
	public class Shear : BaseMeshEffect
	{		
		[SerializeField] private float m_vertical = 0;
		[SerializeField] private float m_horizontal = 0;
		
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
			Vector3 average = Vector2.zero;
			for(int i = 0; i < verts.Count; i++)
				average += (verts[i].position / verts.Count);
			for(int i = 0; i < verts.Count; i++)
			{ 
				UIVertex traverse = verts[i];
				float cx = traverse.position.x - average.x;
				float cy = traverse.position.y - average.y;
				// With m_horizontal 0.5, a vertex 20 above the centroid shifts 10 right, while
				// vertices level with the centroid stay put.
				traverse.position.x += cy * m_horizontal;
				traverse.position.y += cx * m_vertical;
				verts[i] = traverse;
			}
		}
	}
}
