// Stand-in for Unity's UnityEngine.PolygonCollider2D (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds its paths as copied arrays of local points, starting with one unit square. WorldPaths
    /// converts each path of three or more points to world space and skips shorter ones.
    /// </summary>
    public sealed class PolygonCollider2D : Collider2D
    {
        private readonly List<Vector2[]> m_Paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) },
        };

        /// Setting it adds empty paths or drops the last ones.
        public int pathCount
        {
            get { return m_Paths.Count; }
            set
            {
                if (value < 0) value = 0;
                while (m_Paths.Count > value) m_Paths.RemoveAt(m_Paths.Count - 1);
                while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]);
            }
        }

        /// The first path's points (local space).
        public Vector2[] points
        {
            get { return m_Paths.Count == 0 ? new Vector2[0] : (Vector2[])m_Paths[0].Clone(); }
            set
            {
                Vector2[] copy = value == null ? new Vector2[0] : (Vector2[])value.Clone();
                if (m_Paths.Count == 0) m_Paths.Add(copy);
                else m_Paths[0] = copy;
            }
        }

        internal override IEnumerable<Vector2[]> WorldPaths()
        {
            foreach (Vector2[] path in m_Paths)
            {
                if (path.Length < 3) continue;
                var world = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++) world[i] = ToWorld(path[i]);
                yield return world;
            }
        }
    }
}
