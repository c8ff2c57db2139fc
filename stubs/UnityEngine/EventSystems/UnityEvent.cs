// Plain stand-in for the Unity engine (UnityEngine.Events): not the engine itself.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Runtime listeners kept in order; Invoke runs a snapshot so listeners may add or remove.</summary>
    public abstract class UnityEventBase
    {
        internal readonly List<System.Delegate> listeners = new List<System.Delegate>();
        protected void Add(System.Delegate d) { if (d != null) listeners.Add(d); }
        protected System.Delegate[] Snapshot() { return listeners.ToArray(); }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
}
