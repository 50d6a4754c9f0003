// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// False for assets (prefabs loaded from a bundle): they are not updated nor found.
        internal bool m_InScene;
        private string m_GoName;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            if (components != null)
                foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool inScene)
        {
            m_GoName = name ?? "";
            m_InScene = inScene;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (inScene) Engine.AddRoot(this);
        }

        internal override string GetObjectName() { return m_GoName; }
        internal override void SetObjectName(string value) { m_GoName = value ?? ""; }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return m_Transform; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf) return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            // Only activation calls into Engine here, whereas Unity runs OnDisable on the object's
            // enabled behaviours as soon as it is deactivated.
            if (value) Engine.OnBecameActive(this);
        }

        // ---- components ----

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components)
                if (c is T t && !c.m_Destroyed) list.Add(t);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectInChildren(child.m_GameObject, includeInactive, list);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + (type == null ? "null" : type.Name) + " is not a component type that can be added.");
                return null;
            }
            if (type == typeof(Transform))
            {
                Debug.LogError("Can't add component 'Transform' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_Transform)) return m_Transform;
                Transform nt = (Transform)Activator.CreateInstance(type, true);
                ReplaceTransform(nt);
                return nt;
            }
            // No [RequireComponent] or [DisallowMultipleComponent] check happens in this stub,
            // whereas Unity first adds the required components and refuses a second component
            // whose type disallows multiples.
            Component c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            if (c is MonoBehaviour mb && m_InScene && activeInHierarchy)
                Engine.RunAwake(mb);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) Engine.Register(mb);
        }

        private void ReplaceTransform(Transform nt)
        {
            Transform old = m_Transform;
            nt.m_GameObject = this;
            nt.CopyLocalFrom(old);
            nt.m_Parent = old.m_Parent;
            nt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in nt.m_Children) child.m_Parent = nt;
            if (nt.m_Parent != null)
            {
                int i = nt.m_Parent.m_Children.IndexOf(old);
                nt.m_Parent.m_Children[i] = nt;
            }
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            m_Components[m_Components.IndexOf(old)] = nt;
            m_Transform = nt;
        }

        // ---- lookup ----

        /// Finds an active object of the scene by name (or by a path with '/').
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject root in Engine.Roots())
            {
                if (!root.activeInHierarchy) continue;
                if (slash >= 0)
                {
                    if (root.name != path.Substring(0, slash)) continue;
                    Transform t = root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else
                {
                    GameObject found = FindActiveByName(root, path);
                    if (found != null) return found;
                }
            }
            return null;
        }

        private static GameObject FindActiveByName(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindActiveByName(child.m_GameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        // ---- scene membership, cloning, destruction (engine-internal) ----

        internal void SetInSceneTree(bool inScene)
        {
            m_InScene = inScene;
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.SetInSceneTree(inScene);
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parent, bool hasParent, bool worldPositionStays)
        {
            GameObject root = CloneNode(src, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component sc && !(sc is Transform))
                    CopyFields(sc, pair.Value, map);
            root.name = src.name + "(Clone)";

            Vector3 world = src.transform.position;
            if (hasParent && parent != null)
            {
                root.m_Transform.AttachTo(parent);
                if (worldPositionStays) root.m_Transform.position = world;
            }
            else
            {
                root.m_Transform.m_LocalPosition = world;
                root.SetInSceneTree(true);
                Engine.AddRoot(root);
            }
            if (root.m_InScene) Engine.OnBecameActive(root);
            return root;
        }

        private static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                if (c is Transform st)
                {
                    if (st.GetType() != typeof(Transform))
                        go.ReplaceTransform((Transform)Activator.CreateInstance(st.GetType(), true));
                    go.m_Transform.CopyLocalFrom(st);
                    map[st] = go.m_Transform;
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cc = CloneNode(child.m_GameObject, map);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        internal void DestroyTree(bool detach)
        {
            if (m_Destroyed) return;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                child.m_GameObject.DestroyTree(false);
            foreach (Component c in m_Components.ToArray())
                c.DestroyComponent(false);
            if (detach) m_Transform.Detach();
            m_Transform.m_Destroyed = true;
            m_Destroyed = true;
            Engine.OnDestroyed(this);
        }

        internal void RemoveComponent(Component c)
        {
            m_Components.Remove(c);
        }
    }
}
