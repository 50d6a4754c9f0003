// Stand-in for Unity's UnityEngine.Object (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName() { return m_Name; }
        internal virtual void SetObjectName(string value) { m_Name = value ?? ""; }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xa = IsAlive(x), ya = IsAlive(y);
            if (!xa || !ya) return xa == ya;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return IsAlive(o); }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            if (other == null) return m_Destroyed;
            return false;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) { return CloneObject(original, null, false, false); }
        public static Object Instantiate(Object original, Transform parent) { return CloneObject(original, parent, true, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return CloneObject(original, parent, true, worldPositionStays); }
        public static T Instantiate<T>(T original) where T : Object { return (T)CloneObject(original, null, false, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)CloneObject(original, parent, true, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)CloneObject(original, parent, true, worldPositionStays); }

        private static Object CloneObject(Object original, Transform parent, bool hasParent, bool worldPositionStays)
        {
            if (!IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component comp) srcGo = comp.gameObject;
            if (srcGo != null)
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                GameObject clone = GameObject.CloneTree(srcGo, map, parent, hasParent, worldPositionStays);
                if (original is GameObject) return clone;
                return map[original];
            }
            // Assets such as ScriptableObjects, sprites and meshes: a field-by-field copy.
            Object copy = (Object)original.MemberwiseClone();
            // The copy is shallow, so arrays, lists and other reference fields stay shared with
            // the original asset; Unity's Instantiate of a ScriptableObject copies its serialized
            // fields into new arrays and objects.
            copy.m_Destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        /// Copies the instance fields of src into dst (types up to but not including Component),
        /// remapping references into the cloned tree; arrays and lists are copied, UnityEvents get
        /// fresh instances, delegates (runtime subscribers) are left as the new instance's
        /// constructor made them.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            // Every instance field is copied here, private and non-serialized ones too; Unity's
            // Instantiate copies only serialized fields and leaves the rest as the new object's
            // constructor and initializers set them.
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue; // the player loop's own state (awoken, started)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object value = f.GetValue(src);
                    f.SetValue(dst, CloneValue(value, map));
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object uo)
                return map.TryGetValue(uo, out Object mapped) ? mapped : uo;
            Type vt = value.GetType();
            // A UnityEvent comes out as a new instance made by its constructor, so listeners set
            // in the Inspector are dropped; Unity's copy keeps those persistent listeners.
            if (IsUnityEvent(vt))
                return Activator.CreateInstance(vt, true);
            if (value is Array arr && arr.Rank == 1)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList copy = (IList)Activator.CreateInstance(vt, src.Count);
                foreach (object item in src) copy.Add(CloneValue(item, map));
                return copy;
            }
            return value;
        }

        internal static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Name == "UnityEventBase") return true;
            return false;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) { DestroyObject(obj, false); }

        /// <summary>
        /// Destroy above acts the same way as this, removing the object at once; in Unity only
        /// DestroyImmediate does that, while Destroy waits until after the current Update loop.
        /// </summary>
        public static void DestroyImmediate(Object obj) { DestroyObject(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyObject(obj, allowDestroyingAssets); }

        private static void DestroyObject(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            if (obj is GameObject go)
            {
                if (!go.m_InScene && !allowDestroyingAssets)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                go.DestroyTree(true);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                if (c.m_GameObject != null && !c.m_GameObject.m_InScene && !allowDestroyingAssets)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                c.DestroyComponent(true);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }
    }
}
