// Stand-in for Unity's UnityEngine.UI.LayoutGroup (engine not available here).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// Lays out the active children of its RectTransform. As in Unity the layout is redone when it
    /// is dirty: each frame's Update compares the group's size, its settings and its active
    /// children (and their sizes) with the last layout and lays out again when they differ.
    public abstract class LayoutGroup : MonoBehaviour
    {
        private List<Transform> m_LastChildren = new List<Transform>();
        private List<float> m_LastValues = new List<float>();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        /// The group's size (zero if it has no RectTransform).
        protected Vector2 GroupSize
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                return rt == null ? Vector2.zero : rt.sizeDelta;
            }
        }

        /// The children that take part in the layout: the active ones, in sibling order.
        protected List<Transform> ActiveChildren()
        {
            var list = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf) list.Add(child);
            }
            return list;
        }

        protected static Vector2 SizeOf(Transform t)
        {
            RectTransform rt = t as RectTransform;
            return rt == null ? Vector2.zero : rt.sizeDelta;
        }

        /// The settings the layout depends on (cell size, spacing...).
        protected abstract void AddSettings(List<float> values);

        private void Update()
        {
            var children = ActiveChildren();
            var values = new List<float>();
            Collect(children, values);
            if (Same(children, values)) return;
            SetLayoutHorizontal();
            SetLayoutVertical();
            m_LastChildren = children;
            m_LastValues = new List<float>();
            Collect(children, m_LastValues);
        }

        private void Collect(List<Transform> children, List<float> values)
        {
            Vector2 size = GroupSize;
            values.Add(size.x);
            values.Add(size.y);
            AddSettings(values);
            foreach (Transform child in children)
            {
                Vector2 s = SizeOf(child);
                values.Add(s.x);
                values.Add(s.y);
            }
        }

        private bool Same(List<Transform> children, List<float> values)
        {
            if (children.Count != m_LastChildren.Count || values.Count != m_LastValues.Count) return false;
            for (int i = 0; i < children.Count; i++)
                if (!ReferenceEquals(children[i], m_LastChildren[i])) return false;
            for (int i = 0; i < values.Count; i++)
                if (!values[i].Equals(m_LastValues[i])) return false;
            return true;
        }
    }
}
