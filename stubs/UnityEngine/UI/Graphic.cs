// Stand-in for Unity's UnityEngine.UI.Graphic (engine not available here); nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// The object's RectTransform; a plain Transform is replaced by one on first use, as a
        /// Graphic requires a RectTransform.
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                if (rt == null) rt = gameObject.AddComponent<RectTransform>();
                return rt;
            }
        }
    }
}
