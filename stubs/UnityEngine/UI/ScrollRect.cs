// Stand-in for Unity's UnityEngine.UI.ScrollRect (engine not available here); no scrolling is simulated.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        private RectTransform m_Content;

        /// The scrolled content. When none was set, the child at "Viewport/Content" (Unity's
        /// default Scroll View hierarchy), else a child named "Content".
        public RectTransform content
        {
            get
            {
                if (m_Content == null)
                {
                    Transform t = transform.Find("Viewport/Content");
                    if (t == null) t = transform.Find("Content");
                    m_Content = t as RectTransform;
                }
                return m_Content;
            }
            set { m_Content = value; }
        }
    }
}
