// Stand-in for Unity's UnityEngine.Collider2D (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        /// Engine-internal: the shape's closed paths in world space (position + (offset + point) * scale;
        /// rotation is not applied).
        internal virtual IEnumerable<Vector2[]> WorldPaths() { yield break; }

        internal Vector2 ToWorld(Vector2 local)
        {
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            Vector2 o = offset;
            return new Vector2(p.x + (o.x + local.x) * s.x, p.y + (o.y + local.y) * s.y);
        }

        internal bool OverlapPoint(Vector2 point)
        {
            foreach (Vector2[] path in WorldPaths())
                if (Physics2D.PointInPolygon(point, path)) return true;
            return false;
        }
    }
}
