// Stand-in for Unity's UnityEngine.BoxCollider2D (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// Unlike Unity, the box here ignores the object's rotation.
        /// </summary>
        internal override IEnumerable<Vector2[]> WorldPaths()
        {
            float hx = size.x / 2f, hy = size.y / 2f;
            yield return new[]
            {
                ToWorld(new Vector2(-hx, -hy)), ToWorld(new Vector2(hx, -hy)),
                ToWorld(new Vector2(hx, hy)), ToWorld(new Vector2(-hx, hy)),
            };
        }
    }
}
