// Stand-in for Unity's UnityEngine.UI.Text (engine not available here); the text is kept, not drawn.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
