// Stand-in for Unity's UnityEngine.UI.ToggleGroup (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// The group of the toggles whose Toggle.group is this object.
    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;

        private List<Toggle> m_Toggles = new List<Toggle>();

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        internal bool AnyOtherToggleOn(Toggle except)
        {
            foreach (Toggle t in m_Toggles)
                if (t != null && !ReferenceEquals(t, except) && t.isOn) return true;
            return false;
        }

        /// Tells the group that toggle is on: every other toggle of the group is switched off
        /// (raising their onValueChanged when sendCallback). The toggle itself is not changed.
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            if (toggle == null || !m_Toggles.Contains(toggle))
                throw new ArgumentException("Toggle " + (toggle == null ? "null" : toggle.name) + " is not part of ToggleGroup " + name);
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == null || ReferenceEquals(t, toggle)) continue;
                t.Set(false, sendCallback);
            }
        }
    }
}
