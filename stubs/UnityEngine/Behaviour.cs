// Stand-in for Unity's UnityEngine.Behaviour (engine not available here).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            // No OnEnable or OnDisable runs here, unlike Unity.
            set { m_Enabled = value; }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }
}
