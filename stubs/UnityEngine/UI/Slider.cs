// Stand-in for Unity's UnityEngine.UI.Slider (engine not available here).
namespace UnityEngine.UI
{
    /// <summary>
    /// Setting value, minValue or maxValue only re-clamps the stored value; Unity's Slider also
    /// raises onValueChanged, which this stub lacks.
    /// </summary>
    public class Slider : Selectable
    {
        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; m_Value = Clamp(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; m_Value = Clamp(m_Value); }
        }

        /// Kept between minValue and maxValue.
        public float value
        {
            get { return m_Value; }
            set { m_Value = Clamp(value); }
        }

        private float Clamp(float v)
        {
            if (float.IsNaN(v)) return m_MinValue;
            if (v < m_MinValue) return m_MinValue;
            if (v > m_MaxValue) return m_MaxValue;
            return v;
        }
    }
}
