/*
 * Engine stand-in: the vertices and triangles of a UI graphic's mesh, for the mesh effects.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> m_vertices = new List<UIVertex>();
        private readonly List<int> m_indices = new List<int>();

        public void Clear()
        {
            m_vertices.Clear();
            m_indices.Clear();
        }

        /// <summary>Adds whole triangles, three vertices each.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = m_vertices.Count;
            m_vertices.AddRange(verts);
            for (int i = 0; i < verts.Count; i++)
            {
                m_indices.Add(start + i);
            }
        }

        /// <summary>Gives the triangles as a stream, three vertices each.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in m_indices)
            {
                stream.Add(m_vertices[index]);
            }
        }
    }
}
