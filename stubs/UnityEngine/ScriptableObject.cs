// Stand-in for Unity's UnityEngine.ScriptableObject (engine not available here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Builds instances by reflection, non-public constructors included. A null, abstract or
    /// non-ScriptableObject type logs an error and returns null.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + (type == null ? "null" : type.Name) + " couldn't be created because it is not a non-abstract ScriptableObject type.");
                return null;
            }
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
