// Stand-in for Unity's UnityEngine.RectTransform (engine not available here).
namespace UnityEngine
{
    /// A Transform with a size; the pivot is taken as the centre, anchors are not modelled
    /// (anchoredPosition is the local position's x and y).
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100, 100);

        internal override void CopyLocalFrom(Transform src)
        {
            base.CopyLocalFrom(src);
            if (src is RectTransform rt) m_SizeDelta = rt.m_SizeDelta;
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); }
        }
    }
}
