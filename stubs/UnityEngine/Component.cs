// Stand-in for Unity's UnityEngine.Component (engine not available here).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.m_Transform; } }

        internal override string GetObjectName() { return m_GameObject == null ? "" : m_GameObject.name; }
        internal override void SetObjectName(string value) { if (m_GameObject != null) m_GameObject.name = value; }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        internal virtual void DestroyComponent(bool removeFromGameObject)
        {
            if (m_Destroyed) return;
            if (this is MonoBehaviour mb) Engine.RunOnDestroy(mb);
            m_Destroyed = true;
            if (removeFromGameObject && m_GameObject != null) m_GameObject.RemoveComponent(this);
        }
    }
}
