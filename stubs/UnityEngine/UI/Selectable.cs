// Stand-in for Unity's UnityEngine.UI.Selectable (engine not available here).
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }
}
