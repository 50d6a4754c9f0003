// Stand-in for Unity's UnityEngine.Transform (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// Position is the sum of the local positions up the parents; parents' rotation and scale are
    /// not applied to positions.
    public class Transform : Component
    {
        /// <summary>
        /// Keeps a parent link, an ordered child list and local position, angles and scale. World
        /// values come from walking up the parents. SetParent moves the transform between a
        /// parent's children and the scene roots.
        /// </summary>
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Vector3 m_LocalEulerAngles;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        internal virtual void CopyLocalFrom(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition;
            m_LocalEulerAngles = src.m_LocalEulerAngles;
            m_LocalScale = src.m_LocalScale;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
                throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get
            {
                Vector3 p = m_LocalPosition;
                for (Transform t = m_Parent; t != null; t = t.m_Parent) p += t.m_LocalPosition;
                return p;
            }
            set
            {
                m_LocalPosition = m_Parent == null ? value : value - m_Parent.position;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalEulerAngles; }
            set { m_LocalEulerAngles = new Vector3(Repeat360(value.x), Repeat360(value.y), Repeat360(value.z)); }
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 e = m_LocalEulerAngles;
                // Angles are summed per axis up the chain and wrapped to [0, 360), unlike Unity,
                // which composes parent and child rotations as quaternions.
                for (Transform t = m_Parent; t != null; t = t.m_Parent) e += t.m_LocalEulerAngles;
                return new Vector3(Repeat360(e.x), Repeat360(e.y), Repeat360(e.z));
            }
            set
            {
                localEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles;
            }
        }

        private static float Repeat360(float a)
        {
            a %= 360f;
            if (a < 0) a += 360f;
            return a;
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform t = m_Parent; t != null; t = t.m_Parent)
                    s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
                return s;
            }
        }

        /// The blue axis in world space, from the summed euler angles (Unity's Z, X, Y order;
        /// a rotation about z leaves it unchanged).
        public Vector3 forward
        {
            get
            {
                Vector3 e = eulerAngles;
                float x = e.x * Mathf.Deg2Rad, y = e.y * Mathf.Deg2Rad;
                return new Vector3(Mathf.Sin(y) * Mathf.Cos(x), -Mathf.Sin(x), Mathf.Cos(y) * Mathf.Cos(x));
            }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: cannot make '" + name + "' a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 world = position;
            Vector3 worldEuler = eulerAngles;
            Detach();
            if (parent != null)
                AttachTo(parent);
            else if (m_GameObject.m_InScene)
                Engine.AddRoot(m_GameObject);
            // Only world position and euler angles are restored here; Unity also keeps the world
            // scale when worldPositionStays is true.
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = worldEuler;
            }
            if (m_GameObject.m_InScene) Engine.OnBecameActive(m_GameObject);
        }

        /// Removes this transform from its parent's children or from the scene roots.
        internal void Detach()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent = null;
            }
            else
            {
                Engine.RemoveRoot(m_GameObject);
            }
        }

        internal void AttachTo(Transform parent)
        {
            m_Parent = parent;
            parent.m_Children.Add(this);
            m_GameObject.SetInSceneTree(parent.m_GameObject.m_InScene);
        }

        /// Finds a child by name, or a descendant by a path of names separated by '/'; inactive
        /// children are found too.
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.name == part) { next = child; break; }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        private List<GameObject> SiblingList(out List<Transform> tfs)
        {
            tfs = m_Parent != null ? m_Parent.m_Children : null;
            return m_Parent == null ? Engine.RootList : null;
        }

        public int GetSiblingIndex()
        {
            List<GameObject> roots = SiblingList(out List<Transform> tfs);
            return tfs != null ? tfs.IndexOf(this) : roots.IndexOf(m_GameObject);
        }

        public void SetSiblingIndex(int index)
        {
            List<GameObject> roots = SiblingList(out List<Transform> tfs);
            if (tfs != null)
            {
                if (!tfs.Remove(this)) return;
                tfs.Insert(Math.Max(0, Math.Min(index, tfs.Count)), this);
            }
            else
            {
                if (!roots.Remove(m_GameObject)) return;
                roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), m_GameObject);
            }
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

    }
}
