// Stand-in for Unity's UnityEngine.CanvasGroup (engine not available here); the alpha is kept, not drawn.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }
}
