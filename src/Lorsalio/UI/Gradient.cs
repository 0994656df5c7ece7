/*
 * A UI mesh effect that shades a graphic from StartColour at its top to EndColour at its bottom,
 * multiplying each vertex colour. It is in the global namespace so that, in files importing both
 * UnityEngine and Lorsalio.UI, the name means this effect and not the engine's colour gradient.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient", 19)]
public class Gradient : BaseMeshEffect
{
	[SerializeField] private Color m_startColour = Color.white;
	[SerializeField] private Color m_endColour = Color.black;

	public Color StartColour
	{
		set { m_startColour = value; }
	}

	public Color EndColour
	{
		set { m_endColour = value; }
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;

		List<UIVertex> stream = new List<UIVertex>();
		vh.GetUIVertexStream(stream);
		if (stream.Count == 0)
			return;

		float top = stream[0].position.y;
		float bottom = top;
		for (int i = 1; i < stream.Count; i++)
		{
			top = Mathf.Max(top, stream[i].position.y);
			bottom = Mathf.Min(bottom, stream[i].position.y);
		}
		float height = top - bottom;
		for (int i = 0; i < stream.Count; i++)
		{
			UIVertex vertex = stream[i];
			float t = (height > 0f) ? (top - vertex.position.y) / height : 0f;
			vertex.color = (Color)vertex.color * Color.Lerp(m_startColour, m_endColour, t);
			stream[i] = vertex;
		}
		vh.Clear();
		vh.AddUIVertexTriangleStream(stream);
	}
}
