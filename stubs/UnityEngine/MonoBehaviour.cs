// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available here).
using System;

namespace UnityEngine
{
    /// Receives Awake, Start, Update, OnDestroy and the mouse messages from the player loop
    /// (UnityEngine.Engine) by reflection, like Unity's messages.
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal Action m_UpdateFn;
        internal bool m_UpdateResolved;
    }
}
