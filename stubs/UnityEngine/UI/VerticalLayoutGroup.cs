// Stand-in for Unity's UnityEngine.UI.VerticalLayoutGroup (engine not available here).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// Stacks the active children top-down from the top of the group's rect, each by its height
    /// (sizeDelta.y) plus spacing; x positions and the group's own size are left as they are.
    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing;

        public override void SetLayoutHorizontal()
        {
        }

        public override void SetLayoutVertical()
        {
            float top = GroupSize.y / 2f;
            foreach (Transform child in ActiveChildren())
            {
                float h = SizeOf(child).y;
                Vector3 p = child.localPosition;
                child.localPosition = new Vector3(p.x, top - h / 2f, p.z);
                top -= h + spacing;
            }
        }

        protected override void AddSettings(List<float> values)
        {
            values.Add(spacing);
        }
    }
}
