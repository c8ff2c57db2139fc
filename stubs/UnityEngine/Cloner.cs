// Plain stand-in for the Unity engine (what Object.Instantiate copies): not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate: new GameObjects for the whole hierarchy, each component made fresh (its constructor and field
    /// initializers run) and given the original's serialized fields - public ones, [SerializeField] ones and
    /// auto-property backing fields, of serializable types. Arrays, lists and [Serializable] classes are copied
    /// deeply; references to objects inside the cloned hierarchy point at the clones.
    /// </summary>
    internal static class Cloner
    {
        internal enum Place { Original, Local, World, Given }

        static readonly Dictionary<(Type, bool), FieldInfo[]> s_Fields = new Dictionary<(Type, bool), FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, Place place, Vector3 pos, Quaternion rot)
        {
            if (original is null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcGo is null)
            {
                var copy = (Object)New(original.GetType());
                CopyFields(original, copy, null, 0);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(srcGo, map);
            foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
            root.m_Name = srcGo.m_Name + "(Clone)";

            Transform t = root.m_Transform, st = srcGo.m_Transform;
            if (place == Place.Original || place == Place.World) { t.localPosition = st.position; t.localRotation = st.rotation; }
            if (place == Place.World) t.SetParent(parent, true);
            else t.SetParentRaw(parent);
            if (place == Place.Given) { t.position = pos; t.rotation = rot; }

            if (parent is null || parent.m_GameObject.m_InScene) Lifecycle.Enter(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = GameObject.CreateDetached(src.m_Name, src.m_Transform is RectTransform);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            Transform st = src.m_Transform, t = go.m_Transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)New(c.GetType());
                n.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                go.m_Components.Add(n);
                map[c] = n;
            }
            foreach (var child in st.m_Children)
            {
                var ct = CloneTree(child.m_GameObject, map).m_Transform;
                ct.m_Parent = t;
                t.m_Children.Add(ct);
            }
            return go;
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool HasAttribute(MemberInfo m, string name)
        {
            foreach (var a in m.GetCustomAttributes(false)) if (a.GetType().Name == name) return true;
            return false;
        }

        /// <summary>Fields of types Unity serializes, below the engine base classes.</summary>
        internal static FieldInfo[] SerializedFields(Type type, bool withBackingFields)
        {
            if (s_Fields.TryGetValue((type, withBackingFields), out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; !Lifecycle.IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !IsSerializable(f.FieldType)) continue;
                    // When withBackingFields is set, auto-property backing fields are copied even
                    // without [field: SerializeField]; Unity's Instantiate copies such a field
                    // only when it carries that attribute.
                    if (f.IsPublic || HasAttribute(f, "SerializeField") || (withBackingFields && f.Name.EndsWith(">k__BackingField")))
                        list.Add(f);
                }
            return s_Fields[(type, withBackingFields)] = list.ToArray();
        }

        static bool IsPlainClass(Type t) => t.IsClass && t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System");

        static bool IsSerializable(Type t)
        {
            // Every struct counts as serializable here, so its fields are copied on Instantiate;
            // Unity serializes a custom struct field only when the struct is marked
            // [Serializable], and does not copy it otherwise.
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return IsPlainClass(t);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType(), true)) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (depth > 8) return t.IsValueType ? value : null;
            if (value is Array arr)
            {
                var a = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) a.SetValue(Copy(arr.GetValue(i), map, depth + 1), i);
                return a;
            }
            if (value is IList src && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var x in src) l.Add(Copy(x, map, depth + 1));
                return l;
            }
            var ns = t.Namespace ?? "";
            if (t.IsValueType && (ns.StartsWith("System") || ns.StartsWith("UnityEngine"))) return value;
            if (!t.IsValueType && !IsPlainClass(t)) return null;
            var copy = t.IsValueType ? value : New(t); // a boxed struct here is already a fresh copy
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
