/*
 * An outline effect that stamps shadow copies of the mesh m_vertexMultiplier times around an
 * ellipse sized by effectDistance. Each stamp is tinted with effectColor.
 */
namespace Lorsalio.UI
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	[AddComponentMenu("UI/Effects/Better Outline", 16)]
	public class BetterOutline : Shadow 
	{
		[SerializeField, Tooltip("Higher values incur a performance hit, use sparingly")]
		private int m_vertexMultiplier = 4;

		protected BetterOutline()
		{}
		
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return; 
			 
			var verts = new List<UIVertex>(); 
			vh.GetUIVertexStream(verts);

			ModifyVertices(verts); 
			 
			vh.Clear(); 
			vh.AddUIVertexTriangleStream(verts); 
		}
		
		public void ModifyVertices(List<UIVertex> verts)
		{
			int start = 0;
			int end = 0;

			float increment = (2 * Mathf.PI) / m_vertexMultiplier;
			// A half-step offset rotates the samples off the axes: with 4 passes the angles are
			// 45°, 135°, 225° and 315°, which are the diagonal corners.
			float offset = Mathf.PI / m_vertexMultiplier;
			
			for (int i = 0; i < m_vertexMultiplier; i++)
			{
				float angle = i * increment + offset;
				
				float xDistance = Mathf.Sin(angle) * this.effectDistance.x;
				float yDistance = Mathf.Cos(angle) * this.effectDistance.y;
				
				// Each pass works on the range appended by the previous pass's ApplyShadow, so the
				// list grows by the original count every pass.
				start = end;
				end = verts.Count;
				
				Color color = this.effectColor;
				this.ApplyShadow(verts, color, start, end, xDistance, yDistance);
			}
		}
	}
}
