// Stand-in for Unity's UnityEngine.Physics2D (engine not available here): queries against the enabled 2D colliders of active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// The first collider along the ray from origin; a collider holding the origin is hit at
        /// distance 0 (so a zero direction is a point test). Of equal hits, the one drawn last
        /// (latest in the hierarchy) wins.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, float.PositiveInfinity);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            bool hasDir = direction.x != 0 || direction.y != 0;
            Vector2 dir = hasDir ? direction / direction.magnitude : Vector2.zero;
            foreach (Collider2D c in SceneColliders())
            {
                float d = float.PositiveInfinity;
                foreach (Vector2[] path in c.WorldPaths())
                {
                    // A collider holding the origin is always hit at distance 0 here; in Unity
                    // this follows Physics2D.queriesStartInColliders, which is on by default.
                    if (PointInPolygon(origin, path)) { d = 0; break; }
                    if (hasDir) d = Math.Min(d, RayToPolygon(origin, dir, path));
                }
                if (d <= distance && d <= best && !float.IsInfinity(d))
                {
                    best = d;
                    hit.collider = c;
                    hit.distance = d;
                    hit.point = origin + dir * d;
                }
            }
            return hit;
        }

        /// The collider (drawn last) that holds the point, or null.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D found = null;
            foreach (Collider2D c in SceneColliders())
                if (c.OverlapPoint(point)) found = c;
            return found;
        }

        /// <summary>
        /// Every enabled collider under an active root is a candidate, whatever its layer; Unity's
        /// Raycast and OverlapPoint with no layer mask leave out colliders on the Ignore Raycast
        /// layer.
        /// </summary>
        private static List<Collider2D> SceneColliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject root in Engine.Roots())
                foreach (Collider2D c in root.GetComponentsInChildren<Collider2D>(false))
                    if (c.enabled) list.Add(c);
            return list;
        }

        internal static bool PointInPolygon(Vector2 p, Vector2[] poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                Vector2 a = poly[i], b = poly[j];
                if ((a.y > p.y) != (b.y > p.y))
                {
                    float x = (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x;
                    if (p.x < x) inside = !inside;
                }
            }
            return inside;
        }

        private static float RayToPolygon(Vector2 o, Vector2 dir, Vector2[] poly)
        {
            float best = float.PositiveInfinity;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                Vector2 a = poly[j], e = poly[i] - poly[j];
                float denom = dir.x * e.y - dir.y * e.x;
                if (Math.Abs(denom) < 1e-12f) continue;
                Vector2 ao = a - o;
                float t = (ao.x * e.y - ao.y * e.x) / denom;
                float u = (ao.x * dir.y - ao.y * dir.x) / denom;
                if (t >= 0 && u >= 0 && u <= 1) best = Math.Min(best, t);
            }
            return best;
        }
    }
}
