// Stand-in for Unity's UnityEngine.UI.Toggle (engine not available here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// Setting a different value raises onValueChanged. Within an active group, turning it on
        /// turns the group's other toggles off; turning off the only toggle that is on of a group
        /// that does not allow switching off leaves it on (and onValueChanged reports true).
        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        /// Joining a group registers the toggle with it; a toggle that is on then switches the
        /// group's others off.
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (ReferenceEquals(m_Group, value)) return;
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn && isActiveAndEnabled && m_Group.isActiveAndEnabled) m_Group.NotifyToggleOn(this);
                }
            }
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled)
            {
                if (m_IsOn || (!m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        /// A click flips isOn when the toggle is active, enabled and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable) return;
            isOn = !isOn;
        }
    }
}
