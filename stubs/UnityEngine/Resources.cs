// Plain stand-in for the Unity engine (Resources, ResourceRequest, TextAsset, ScriptableObject): not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Assets by path under the Resources folder beside the built assembly. Text files (.json .txt .csv .bytes,
    /// extension dropped, path matched without regard to case) load as TextAsset. Anything else is a placeholder:
    /// a GameObject named after the last path segment carrying the component of that class name (if any), with its
    /// serialized references set to blank objects; a ScriptableObject or other asset type is a blank instance.
    /// Each path gives the same asset every time. Assets are outside the scene: their scripts don't run.
    /// </summary>
    public static class Resources
    {
        static readonly string[] s_TextExt = { ".json", ".txt", ".csv", ".bytes" };
        static readonly Dictionary<string, List<Object>> s_Cache = new Dictionary<string, List<Object>>();
        static Dictionary<string, string> s_Files;
        static Dictionary<string, Type> s_Components;

        internal static void ClearCache() { s_Cache.Clear(); s_Files = null; s_Components = null; }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (!s_Cache.TryGetValue(path, out var list)) s_Cache[path] = list = new List<Object>();
            foreach (var o in list) if (systemTypeInstance.IsInstanceOfType(o) && !o.m_Destroyed) return o;
            var made = Make(path, systemTypeInstance);
            if (made is object) list.Add(made);
            return made;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest(path, type);
            Lifecycle.AddOperation(r);
            return r;
        }

        static string TextFile(string path)
        {
            if (s_Files == null)
            {
                s_Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string root = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(root))
                    foreach (var f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
                    {
                        if (Array.IndexOf(s_TextExt, Path.GetExtension(f).ToLowerInvariant()) < 0) continue;
                        var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                        rel = rel.Substring(0, rel.Length - Path.GetExtension(f).Length);
                        if (!s_Files.ContainsKey(rel)) s_Files[rel] = f;
                    }
            }
            return s_Files.TryGetValue(path.Replace('\\', '/').Trim('/'), out var file) ? file : null;
        }

        static Object Make(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            var file = TextFile(path);
            if (file != null)
                return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllBytes(file)) { name = last } : null;
            if (type == typeof(TextAsset) || !typeof(Object).IsAssignableFrom(type)) return null;
            if (type == typeof(Object) || type == typeof(GameObject)) return Placeholder(last);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = (GameObject)Load(path, typeof(GameObject));
                var c = go.GetComponent(type);
                if (c is null && !type.IsAbstract) Fill(c = go.AddComponent(type), go, 5);
                return c;
            }
            if (type.IsAbstract) return null;
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) asset = ScriptableObject.CreateInstance(type);
            else try { asset = (Object)Activator.CreateInstance(type, true); } catch (MissingMethodException) { return null; }
            asset.name = last;
            if (asset is ScriptableObject) Fill(asset, null, 3);
            return asset;
        }

        static GameObject Placeholder(string name)
        {
            var go = GameObject.CreateDetached(name, false);
            var type = ComponentType(name);
            if (type != null) Fill(go.AddComponent(type), go, 5);
            return go;
        }

        /// <summary>The component class of that name: global namespace first, then any, from the loaded game assemblies.</summary>
        static Type ComponentType(string name)
        {
            if (s_Components == null)
            {
                s_Components = new Dictionary<string, Type>();
                var core = typeof(Component).Assembly;
                var found = new List<Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm != core && Array.Find(asm.GetReferencedAssemblies(), n => n.Name == core.GetName().Name) == null) continue;
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (var t in types)
                        if (t != null && !t.IsAbstract && !t.ContainsGenericParameters && typeof(Component).IsAssignableFrom(t)) found.Add(t);
                }
                foreach (var t in found) if (t.Namespace == null) s_Components[t.Name] = t;
                foreach (var t in found) if (!s_Components.ContainsKey(t.Name)) s_Components[t.Name] = t;
            }
            return s_Components.TryGetValue(name, out var type) ? type : null;
        }

        /// <summary>Gives empty serialized fields what Unity's loader would: empty strings, new [Serializable]
        /// objects, and blank objects of their types for references (GameObjects and components each in a group
        /// child of holder, ScriptableObjects, other assets), down to depth levels; an empty array or list of references
        /// gets one blank element, and a sized one blanks in its empty slots.</summary>
        static void Fill(object target, GameObject holder, int depth)
        {
            foreach (var f in Cloner.SerializedFields(target.GetType(), false))
            {
                Type ft = f.FieldType;
                object cur = f.GetValue(target);
                bool isList = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                if (ft.IsArray || isList)
                {
                    Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    var items = (System.Collections.IList)(cur ?? (ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft)));
                    if (items.Count == 0 && Blank(et, f.Name, holder, depth) is object one)
                    {
                        if (ft.IsArray) items = Array.CreateInstance(et, 1);
                        if (ft.IsArray) items[0] = one; else items.Add(one);
                    }
                    for (int i = 0; i < items.Count; i++)
                        if (items[i] == null && typeof(Object).IsAssignableFrom(et)) items[i] = Blank(et, f.Name + i, holder, depth);
                    f.SetValue(target, items);
                    continue;
                }
                if (cur != null) continue;
                object v = ft == typeof(string) ? "" : Blank(ft, f.Name, holder, depth);
                if (v == null && depth > 0 && !typeof(Object).IsAssignableFrom(ft) && ft.IsClass && ft.IsSerializable && !(ft.Namespace ?? "").StartsWith("System"))
                    v = Cloner.New(ft);
                if (v != null) f.SetValue(target, v);
            }
        }

        /// <summary>For a field of an abstract component type (a text, a tweener): the first concrete subclass by name in
        /// its assembly, as a prefab's field holds one of them.</summary>
        static Type Concrete(Type abstractType)
        {
            Type[] types;
            try { types = abstractType.Assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
            Type best = null;
            foreach (var t in types)
                if (t != null && !t.IsAbstract && !t.ContainsGenericParameters && abstractType.IsAssignableFrom(t)
                    && (best == null || string.CompareOrdinal(t.Name, best.Name) < 0)) best = t;
            return best;
        }

        /// <summary>A blank object of a reference type, or null where none can be made.</summary>
        static object Blank(Type ft, string name, GameObject holder, int depth)
        {
            if (ft.IsAbstract && typeof(Component).IsAssignableFrom(ft)) ft = Concrete(ft);
            if (depth <= 0 || ft == null || ft.IsAbstract || !typeof(Object).IsAssignableFrom(ft)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(ft)) { var so = ScriptableObject.CreateInstance(ft); so.name = name; Fill(so, null, depth - 1); return so; }
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                if (holder is null)
                {
                    // An asset's reference to a GameObject or component is to a prefab: a blank one of its own.
                    var prefab = GameObject.CreateDetached(name, false);
                    object p = ft == typeof(GameObject) ? prefab : prefab.AddComponent(ft);
                    if (p is MonoBehaviour pm) Fill(pm, prefab, depth - 1);
                    return p;
                }
                // Each sits in a group of its own, as a prefab's widgets sit in their sets (callers toggle transform.parent).
                var group = GameObject.CreateDetached(name + " group", false);
                group.m_Transform.SetParentRaw(holder.m_Transform);
                var child = GameObject.CreateDetached(name, ft == typeof(RectTransform));
                child.m_Transform.SetParentRaw(group.m_Transform);
                object v = ft == typeof(GameObject) ? child : child.GetComponent(ft) ?? child.AddComponent(ft);
                if (v is MonoBehaviour mb) Fill(mb, child, depth - 1);
                return v;
            }
            try { var asset = (Object)Activator.CreateInstance(ft, true); asset.name = name; return asset; }
            catch (MissingMethodException) { return null; }
        }
    }

    /// <summary>LoadAsync's request: completes at the next frame, or at once when asset is read (as Unity blocks then).</summary>
    public sealed class ResourceRequest : AsyncOperation
    {
        readonly string m_Path;
        readonly Type m_Type;
        Object m_Asset;

        internal ResourceRequest(string path, Type type) { m_Path = path; m_Type = type; }

        public Object asset { get { Tick(); return m_Asset; } }

        internal override void Tick()
        {
            if (isDone) return;
            m_Asset = Resources.Load(m_Path, m_Type);
            progress = 1f;
            isDone = true;
        }
    }

    /// <summary>A text file's contents; ToString gives the text.</summary>
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                int bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, bom, m_Bytes.Length - bom);
            }
        }
        public override string ToString() => text;
    }

    /// <summary>A data object outside any GameObject; Awake and OnEnable run when it is created.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Lifecycle.Send(so, Lifecycle.Msg.Awake);
            Lifecycle.Send(so, Lifecycle.Msg.OnEnable);
            return so;
        }
    }
}
