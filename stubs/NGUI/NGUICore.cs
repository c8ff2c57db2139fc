// Plain stand-in for NGUI (DoNotObfuscateNGUI, EventDelegate, BetterList, RealTime, UISpriteData, NGUIFont): not the toolkit itself.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Marks NGUI types that an obfuscator must leave alone; no effect here.</summary>
[AttributeUsage(AttributeTargets.All)]
public class DoNotObfuscateNGUI : Attribute { }

/// <summary>A callback kept in a list (onClick, onChange, onFinished).</summary>
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>Removed from its list after it has run once.</summary>
    public bool oneShot;
    readonly Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    /// <summary>Runs the callback; false when there is none.</summary>
    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public bool Equals(Callback call) => mCallback != null && mCallback.Equals(call);

    /// <summary>Runs every delegate of the list in order; one-shot ones are removed. Delegates removed while it runs are skipped.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var del in list.ToArray())
        {
            if (del == null || !list.Contains(del)) continue;
            del.Execute();
            if (del.oneShot) list.Remove(del);
        }
    }

    /// <summary>Replaces the list's contents with the callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        var del = new EventDelegate(callback);
        Set(list, del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    /// <summary>Adds the callback unless the list holds it already.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
    {
        if (list == null) return null;
        foreach (var d in list) if (d != null && d.Equals(callback)) return d;
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }
}

/// <summary>A growable list with a public buffer and size, as the atlas interface returns sprite names in.</summary>
public class BetterList<T> : IEnumerable<T>
{
    public T[] buffer = new T[8];
    public int size;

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
}

/// <summary>A font asset; a dynamic one draws with a TrueType Font.</summary>
public class NGUIFont : ScriptableObject
{
    public Font dynamicFont { get; set; }
}
