// Engine-internal helper of the Unity stand-in (not Unity API): finds types by short name across loaded assemblies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class TypeFinder
    {
        private static readonly Dictionary<(string, Type), Type> s_Cache = new Dictionary<(string, Type), Type>();

        /// The type named shortName (Type.Name, or a full name) deriving from baseType, searched in
        /// every assembly of the AppDomain; null when none.
        public static Type Find(string shortName, Type baseType)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue((shortName, baseType), out Type cached)) return cached;
                Type found = null;
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic) continue;
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                    {
                        if (t == null || (t.Name != shortName && t.FullName != shortName)) continue;
                        if (!baseType.IsAssignableFrom(t) || t.IsAbstract || t.ContainsGenericParameters) continue;
                        if (found == null) found = t;
                        else if (found != t) Debug.LogWarning("Type name '" + shortName + "' is ambiguous: " + found.FullName + " and " + t.FullName + "; using the first.");
                    }
                }
                if (found != null) s_Cache[(shortName, baseType)] = found;
                return found;
            }
        }
    }
}
