// Plain stand-in for the Unity engine (UnityEngine.GameObject): not the engine itself.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    /// <summary>A named object holding components, its Transform first; active state drives the components' callbacks.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>False for assets (Resources placeholders) and clones under construction: no callbacks run.</summary>
        internal bool m_InScene;
        internal bool m_DontDestroy, m_Destroying;
        int m_Layer;
        string m_Tag = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name ?? "";
            Attach(new Transform());
            Lifecycle.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        /// <summary>A GameObject outside the scene lists (asset or clone being built).</summary>
        GameObject(string name, Transform transform) { m_Name = name ?? ""; Attach(transform); }
        internal static GameObject CreateDetached(string name, bool rect) => new GameObject(name, rect ? new RectTransform() : new Transform());

        void Attach(Transform t) { t.m_GameObject = this; m_Transform = t; m_Components.Insert(0, t); }

        /// <summary>AddComponent&lt;RectTransform&gt; turns the plain Transform into a RectTransform in place.</summary>
        void SwapToRect()
        {
            var old = m_Transform;
            var rt = new RectTransform { m_GameObject = this };
            rt.CopyPlacementFrom(old);
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
        /// <summary>
        /// Any int is accepted here; Unity accepts only layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        /// <summary>
        /// Any string is stored, and null becomes "Untagged". Unity throws when a tag that is not
        /// defined in the project is assigned.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => m_Tag == tag;

        /// <summary>Activating runs Awake/OnEnable below it, deactivating runs OnDisable and stops coroutines.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) Lifecycle.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) SwapToRect();
                return m_Transform;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: can't add " + componentType + " to " + m_Name);
                return null;
            }
            foreach (var a in componentType.GetCustomAttributes(true))
            {
                if (a.GetType().Name != "RequireComponent") continue;
                foreach (var f in a.GetType().GetFields())
                    if (f.GetValue(a) is Type req && GetComponent(req) is null) AddComponent(req);
            }
            // No DisallowMultipleComponent check is made, so a second instance of such a type is
            // always added; Unity refuses to add it.
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_InScene && activeInHierarchy && c is MonoBehaviour mb) Lifecycle.Awaken(mb);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c; return null; }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>Components of this object and its descendants, depth first; inactive objects only when asked.</summary>
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components) if (c is T t) list.Add(t);
            foreach (var child in go.m_Transform.m_Children) Collect(child.m_GameObject, includeInactive, list);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_Destroyed) continue;
                MethodInfo m = null;
                for (var t = c.GetType(); t is object && m is null; t = t.BaseType)
                    foreach (var cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (cand.Name != methodName) continue;
                        var ps = cand.GetParameters();
                        if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))) { m = cand; break; }
                    }
                if (m is null) continue;
                found = true;
                Lifecycle.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + m_Name);
        }

        /// <summary>SendMessage on this object and every descendant that is active.</summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (var child in m_Transform.m_Children.ToArray()) child.m_GameObject.BroadcastMessage(methodName, parameter, options);
        }
    }
}
