// Plain stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): not the engine itself.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject; the GetComponent family forwards to it.</summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, parameter, options);
    }

    /// <summary>A component that can be enabled; a MonoBehaviour gets OnEnable/OnDisable when that changes.</summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb); }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject is object && m_GameObject.m_InScene && m_GameObject.activeInHierarchy;
    }

    /// <summary>
    /// Base of scripts. Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable and OnDestroy (any visibility)
    /// are found by reflection and called at Unity's moments by the EngineLoop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_EnabledCalled;

        /// <summary>Runs the routine up to its first yield now; the rest is resumed by the EngineLoop.
        /// On an inactive object it logs an error and returns null, as in Unity.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine is object && ReferenceEquals(routine.m_Owner, this)) routine.Finish(); }
        public void StopAllCoroutines() => Coroutine.Stop(this, null);

        /// <summary>Calls the named method after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Lifecycle.AddInvoke(this, methodName, time);
    }
}
