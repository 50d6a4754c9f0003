// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// Places the active children in cells of cellSize, row by row from the top-left corner of
    /// the group's rect, as many columns as fit in its width (at least one). Each child's
    /// localPosition becomes its cell's centre relative to the group's centre (y grows upwards)
    /// and its size becomes cellSize. Laid out when cellSize is set and when the layout is dirty.
    public class GridLayoutGroup : LayoutGroup
    {
        private Vector2 m_CellSize = new Vector2(100, 100);

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set
            {
                m_CellSize = value;
                SetLayoutHorizontal();
                SetLayoutVertical();
            }
        }

        private int Columns(float width)
        {
            float cell = m_CellSize.x;
            if (!(cell > 0) || float.IsInfinity(cell)) return 1;
            return Math.Max(1, (int)Math.Floor(width / cell + 1e-4f));
        }

        public override void SetLayoutHorizontal()
        {
            Vector2 size = GroupSize;
            int columns = Columns(size.x);
            List<Transform> children = ActiveChildren();
            for (int i = 0; i < children.Count; i++)
            {
                Transform child = children[i];
                if (child is RectTransform rt) rt.sizeDelta = new Vector2(m_CellSize.x, rt.sizeDelta.y);
                Vector3 p = child.localPosition;
                child.localPosition = new Vector3(-size.x / 2f + m_CellSize.x * (i % columns + 0.5f), p.y, p.z);
            }
        }

        public override void SetLayoutVertical()
        {
            Vector2 size = GroupSize;
            int columns = Columns(size.x);
            List<Transform> children = ActiveChildren();
            for (int i = 0; i < children.Count; i++)
            {
                Transform child = children[i];
                if (child is RectTransform rt) rt.sizeDelta = new Vector2(rt.sizeDelta.x, m_CellSize.y);
                Vector3 p = child.localPosition;
                child.localPosition = new Vector3(p.x, size.y / 2f - m_CellSize.y * (i / columns + 0.5f), p.z);
            }
        }

        protected override void AddSettings(List<float> values)
        {
            values.Add(m_CellSize.x);
            values.Add(m_CellSize.y);
        }
    }
}
