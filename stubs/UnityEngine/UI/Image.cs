// Stand-in for Unity's UnityEngine.UI.Image (engine not available here).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// Whether a pointer at screenPoint hits this image; the whole rect counts here. The event
        /// system asks it before delivering a pointer event to the object.
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            return true;
        }
    }
}
