// Engine-internal player loop of the Unity stand-in (not Unity API): the player and tests drive frames through it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static GameObject s_Hover;

        internal static List<GameObject> RootList { get { return s_Roots; } }

        internal static GameObject[] Roots() { return s_Roots.ToArray(); }

        internal static void AddRoot(GameObject go)
        {
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

        internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }

        /// One frame: advances the time, starts behaviours that have not started, updates every
        /// active and enabled behaviour of the scene, sends OnMouseOver to the hovered object,
        /// then clears this frame's input edges.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            MonoBehaviour[] snapshot = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in snapshot)
            {
                if (!mb.m_Started && IsLive(mb))
                {
                    mb.m_Started = true;
                    Invoke(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in snapshot)
            {
                if (!mb.m_Started || !IsLive(mb)) continue;
                if (!mb.m_UpdateResolved)
                {
                    mb.m_UpdateResolved = true;
                    MethodInfo mi = FindMessage(mb.GetType(), "Update");
                    if (mi != null) mb.m_UpdateFn = (Action)mi.CreateDelegate(typeof(Action), mb);
                }
                if (mb.m_UpdateFn == null) continue;
                try { mb.m_UpdateFn(); }
                catch (Exception e) { Debug.LogException(e, mb); }
            }
            if (Object.IsAlive(s_Hover) && s_Hover.activeInHierarchy)
                SendMessage(s_Hover, "OnMouseOver");
            Input.EndFrame();
        }

        /// Destroys every scene object, clears input, time and hover state, forgets the loaded
        /// asset bundles and reloads PlayerPrefs from its file (unsaved values are dropped), as a
        /// new process would start.
        public static void Reset()
        {
            foreach (GameObject go in s_Roots.ToArray())
                if (Object.IsAlive(go)) go.DestroyTree(true);
            s_Roots.Clear();
            s_Behaviours.RemoveAll(b => b.m_Destroyed || (b.m_GameObject != null && b.m_GameObject.m_InScene));
            s_Hover = null;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.ResetAll();
            Camera.ResetMain();
            AssetBundle.ForgetAll();
            PlayerPrefs.Reload();
        }

        /// The mouse is now over go (null: over nothing): OnMouseExit to the previous object,
        /// OnMouseEnter to the new one.
        public static void MouseOver(GameObject go)
        {
            if (ReferenceEquals(go, s_Hover)) return;
            GameObject previous = s_Hover;
            s_Hover = go;
            if (Object.IsAlive(previous)) SendMessage(previous, "OnMouseExit");
            if (Object.IsAlive(go)) SendMessage(go, "OnMouseEnter");
        }

        /// Sends a message (a parameterless method of any visibility) to every MonoBehaviour on go.
        internal static void SendMessage(GameObject go, string method)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    Invoke(mb, method);
            }
        }

        private static bool IsLive(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.enabled && mb.m_GameObject != null && mb.m_GameObject.m_InScene
                && mb.m_GameObject.activeInHierarchy;
        }

        internal static void RunAwake(MonoBehaviour mb)
        {
            if (mb.m_Awoken || mb.m_Destroyed) return;
            mb.m_Awoken = true;
            Invoke(mb, "Awake");
        }

        internal static void RunOnDestroy(MonoBehaviour mb)
        {
            if (!mb.m_Awoken || mb.m_Destroyed) return;
            Invoke(mb, "OnDestroy");
        }

        /// Awake for every behaviour in go's tree that is now active in the scene and has not woken.
        internal static void OnBecameActive(GameObject go)
        {
            if (!go.m_InScene || !go.activeInHierarchy) return;
            var pending = new List<MonoBehaviour>();
            CollectUnawoken(go, pending);
            foreach (MonoBehaviour mb in pending)
                if (mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy) RunAwake(mb);
        }

        private static void CollectUnawoken(GameObject go, List<MonoBehaviour> pending)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return;
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour mb && !mb.m_Awoken && !mb.m_Destroyed) pending.Add(mb);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectUnawoken(child.m_GameObject, pending);
        }

        internal static void OnDestroyed(GameObject go)
        {
            if (ReferenceEquals(go, s_Hover)) s_Hover = null;
        }

        private static void Invoke(MonoBehaviour mb, string method)
        {
            MethodInfo mi = FindMessage(mb.GetType(), method);
            if (mi == null) return;
            try { mi.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
        }

        private static MethodInfo FindMessage(Type type, string method)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, method), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name == method && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition)
                        {
                            found = mi;
                            break;
                        }
                    }
                    if (found != null) break;
                }
                s_Methods[(type, method)] = found;
                return found;
            }
        }
    }
}
