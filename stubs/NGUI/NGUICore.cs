// Plain stand-in for NGUI (DoNotObfuscateNGUI, EventDelegate, BetterList, RealTime, UISpriteData, NGUIFont): not the toolkit itself.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>Marks NGUI types that an obfuscator must leave alone; no effect here.</summary>
[AttributeUsage(AttributeTargets.All)]
public class DoNotObfuscateNGUI : Attribute { }

/// <summary>A callback kept in a list (onClick, onChange, onFinished): a delegate, or a method named on a target.</summary>
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    /// <summary>Removed from its list after it has run once.</summary>
    public bool oneShot;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public bool isValid => mCallback != null || (target != null && !string.IsNullOrEmpty(methodName));

    /// <summary>Runs the callback; false when there is nothing to run.</summary>
    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        MethodInfo m = null;
        for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
            m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        if (m == null) return false;
        m.Invoke(target, null);
        return true;
    }

    public bool Equals(Callback call) => mCallback != null && mCallback.Equals(call);

    /// <summary>Runs every delegate of the list in order; one-shot ones are removed. Delegates removed while it runs are skipped.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        var copy = list.ToArray();
        foreach (var del in copy)
        {
            if (del == null || !list.Contains(del)) continue;
            del.Execute();
            if (del.oneShot) list.Remove(del);
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null) foreach (var d in list) if (d != null && d.isValid) return true;
        return false;
    }

    /// <summary>Replaces the list's contents with the callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) => Add(list, callback, false);

    /// <summary>Adds the callback unless the list holds it already.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (var d in list) if (d != null && d.Equals(callback)) return d;
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) => Add(list, ev, ev.oneShot);

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null || list.Contains(ev)) return;
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev) => list != null && list.Remove(ev);
}

/// <summary>A growable list with a public buffer and size, as NGUI's atlas and widget code pass around.</summary>
public class BetterList<T> : IEnumerable<T>
{
    public T[] buffer;
    public int size;

    public T this[int i] { get => buffer[i]; set => buffer[i] = value; }

    public void Add(T item)
    {
        if (buffer == null) buffer = new T[8];
        else if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }

    public int IndexOf(T item) => buffer == null ? -1 : Array.IndexOf(buffer, item, 0, size);
    public bool Contains(T item) => IndexOf(item) >= 0;

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= size) return;
        size--;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default;
    }

    public void Clear() { size = 0; if (buffer != null) Array.Clear(buffer, 0, buffer.Length); }

    public T[] ToArray()
    {
        var a = new T[size];
        if (size > 0) Array.Copy(buffer, a, size);
        return a;
    }

    public void Sort(Comparison<T> comparer) { if (size > 1) Array.Sort(buffer, 0, size, Comparer<T>.Create(comparer)); }

    public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>Time that ignores the time scale.</summary>
public static class RealTime
{
    public static float time => Time.realtimeSinceStartup;
    public static float deltaTime => Time.unscaledDeltaTime;
}

/// <summary>One sprite's rectangle inside an atlas.</summary>
[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;
    public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

/// <summary>A font asset; a dynamic one draws with a TrueType Font.</summary>
public class NGUIFont : ScriptableObject
{
    public Font dynamicFont { get; set; }
    public int defaultSize { get; set; } = 16;
    public bool isDynamic => dynamicFont != null;
}
