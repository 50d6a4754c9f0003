// Stand-in for Unity's UnityEngine.Renderer (engine not available here); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// World-space box; a zero-size box at the position for renderers without a shape.
        public Bounds bounds { get { return ComputeBounds(); } }

        internal virtual Bounds ComputeBounds() { return new Bounds(transform.position, Vector3.zero); }
    }
}
