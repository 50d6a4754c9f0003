// Stand-in for Unity's UnityEngine.Mesh (engine not available here): vertex data with Unity's checks, nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private int[] m_Triangles = new int[0];
        internal MeshFilter m_Owner;

        public Mesh() { }

        /// Copies in and out, as Unity's. Fewer vertices than the triangles reference is refused.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                Vector3[] v = value ?? new Vector3[0];
                foreach (int i in m_Triangles)
                {
                    if (i >= v.Length)
                    {
                        Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                        return;
                    }
                }
                m_Vertices = (Vector3[])v.Clone();
                if (m_Uv.Length != 0 && m_Uv.Length != m_Vertices.Length) m_Uv = new Vector2[0];
            }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set
            {
                Vector2[] v = value ?? new Vector2[0];
                if (v.Length != 0 && v.Length != m_Vertices.Length)
                {
                    Debug.LogError("Mesh.uv is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                    return;
                }
                m_Uv = (Vector2[])v.Clone();
            }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                int[] t = value ?? new int[0];
                if (t.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (int i in t)
                {
                    if (i < 0 || i >= m_Vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + m_Vertices.Length);
                        return;
                    }
                }
                m_Triangles = (int[])t.Clone();
            }
        }

        /// The local box around the vertices.
        public Bounds bounds
        {
            get
            {
                if (m_Vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(m_Vertices[0], Vector3.zero);
                foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
                return b;
            }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Triangles = new int[0];
        }
    }
}
