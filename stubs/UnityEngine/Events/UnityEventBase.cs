// Stand-in for Unity's UnityEngine.Events.UnityEventBase (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Holds the runtime listeners of an event. Invoke calls the listeners present when it starts,
    /// so a listener may add or remove listeners while it runs.
    /// </summary>
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                _listeners.Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            _listeners.RemoveAll(d => d.Equals(call));
        }

        protected Delegate[] GetCalls()
        {
            return _listeners.ToArray();
        }

    }
}
