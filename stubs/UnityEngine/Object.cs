// Plain stand-in for the Unity engine (UnityEngine.Object): not the engine itself.
using System;

namespace UnityEngine
{
    /// <summary>Base of every engine object. A destroyed object compares equal to null, as in Unity.</summary>
    public class Object
    {
        static int s_NextId;
        internal readonly int m_Id = ++s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;

        /// <summary>A component's name is its GameObject's name.</summary>
        public string name
        {
            get { var c = this as Component; return c is object && c.m_GameObject is object ? c.m_GameObject.m_Name : m_Name; }
            set { var c = this as Component; if (c is object && c.m_GameObject is object) c.m_GameObject.m_Name = value ?? ""; else m_Name = value ?? ""; }
        }

        static bool IsNull(Object o) => o is null || o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => m_Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroys at the end of the frame (or after t seconds of scaled time).</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Lifecycle.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);

        /// <summary>Keeps the object's root GameObject through Single-mode scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go is object) go.transform.root.m_GameObject.m_DontDestroy = true;
        }

        /// <summary>Clones the object; a GameObject (or a Component's GameObject) with its whole hierarchy.</summary>
        public static T Instantiate<T>(T original) where T : Object
            => (T)Cloner.Instantiate(original, null, Cloner.Place.Original, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)Cloner.Instantiate(original, parent, Cloner.Place.Local, default, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Cloner.Instantiate(original, parent, worldPositionStays ? Cloner.Place.World : Cloner.Place.Local, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Instantiate(original, null, Cloner.Place.Given, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Instantiate(original, parent, Cloner.Place.Given, position, rotation);

        /// <summary>The first live object of the type on an active GameObject in the scene.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Lifecycle.s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (go is T g) return g;
                foreach (var c in go.m_Components) if (c is T t && !c.m_Destroyed) return t;
            }
            return null;
        }
    }
}
