// Stand-in for Unity's UnityEngine.SpriteRenderer (engine not available here).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        /// A sprite here is a unit square, scaled by the object's scale.
        internal override Bounds ComputeBounds()
        {
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), 0));
        }
    }
}
