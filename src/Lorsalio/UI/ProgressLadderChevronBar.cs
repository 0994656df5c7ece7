/*
 * A mesh effect that writes each vertex's x position, normalised across the mesh's horizontal
 * extent, into uv1, with uv1.y set to zero. The second UV channel thereby carries a 0-to-1
 * left-to-right coordinate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Lorsalio.UI
{
	[AddComponentMenu("UI/Effects/ProgressLadderChevronBar", 19)]
	public class ProgressLadderChevronBar : BaseMeshEffect
	{
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;

			List<UIVertex> stream = new List<UIVertex>();
			vh.GetUIVertexStream(stream);
			CalculateUVs(stream);
			vh.Clear();
			vh.AddUIVertexTriangleStream(stream);
		}
		
		private void CalculateUVs (List<UIVertex> verts)
		{
			// An empty stream returns before the min and max sentinels are used.
			if(verts.Count == 0)
				return;

			float minWidth = float.MaxValue, maxWidth = float.MinValue;
			for(int i = 0; i < verts.Count; i++)
			{
				UIVertex traverse = verts[i];
				Vector2 position = new Vector2(traverse.position.x, traverse.position.y);
				
				minWidth = Mathf.Min(minWidth, position.x);
				maxWidth = Mathf.Max(maxWidth, position.x);
			}

			for(int i = 0; i < verts.Count; i++)
			{ 
				UIVertex traverse = verts[i];
				// For a mesh spanning x -100 to 100, a vertex at -50 gets uv1.x = 50 / 200 = 0.25.
				traverse.uv1 = new Vector2((traverse.position.x - minWidth)/(maxWidth - minWidth), 0f);
				verts[i] = traverse;
			}
		}
	}
}
