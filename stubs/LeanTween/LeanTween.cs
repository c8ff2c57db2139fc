// Plain stand-in for LeanTween (LeanTween, LTDescr, LTSeq, LeanTweenType): not the library itself.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    notUsed, linear,
    easeInQuad, easeOutQuad, easeInOutQuad,
    easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart,
    easeInExpo, easeOutExpo, easeInOutExpo,
}

/// <summary>One running tween: after its delay it moves a value from its start to its end over its time with the
/// ease applied, calling onUpdate each frame and onComplete at the end.</summary>
public class LTDescr
{
    internal GameObject gameObject;
    internal float from, to, time, delay, passed;
    internal Func<float> read;
    internal Action<float> apply;
    internal Action<float> onUpdate;
    internal Action onComplete;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool started, done;

    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }

    /// <summary>Advances by dt; returns true when finished.</summary>
    internal bool Step(float dt)
    {
        if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; delay = 0; }
        if (!started) { started = true; if (read != null) from = read(); }
        passed += dt;
        float ratio = time <= 0 ? 1f : Mathf.Clamp01(passed / time);
        float value = from + (to - from) * LeanTween.Ease(ease, ratio);
        apply?.Invoke(value);
        onUpdate?.Invoke(value);
        return ratio >= 1f;
    }
}

/// <summary>A sequence: each appended tween starts when the ones before it have run their time.</summary>
public class LTSeq
{
    float totalDelay;
    public LTSeq append(LTDescr tween)
    {
        tween.delay += totalDelay;
        totalDelay = tween.delay + tween.time;
        return this;
    }
}

/// <summary>Tweens advance once a frame on <see cref="EngineLoop.Ticked"/> by Time.deltaTime. A tween whose
/// GameObject is destroyed stops without completing.</summary>
public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static void Tick()
    {
        if (tweens.Count == 0) { EngineLoop.Ticked -= Tick; return; }
        float dt = Time.deltaTime;
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.done) continue;
            if (t.gameObject == null) { Remove(t); continue; }
            if (!t.Step(dt)) continue;
            Remove(t);
            t.onComplete?.Invoke();
        }
    }

    static void Remove(LTDescr t) { t.done = true; tweens.Remove(t); }

    static LTDescr Add(GameObject gameObject, float time, float from, float to, Func<float> read, Action<float> apply)
    {
        if (gameObject == null) throw new ArgumentNullException(nameof(gameObject));
        var t = new LTDescr { gameObject = gameObject, time = time, from = from, to = to, read = read, apply = apply };
        tweens.Add(t);
        EngineLoop.Ticked -= Tick;
        EngineLoop.Ticked += Tick;
        return t;
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time) => Add(gameObject, time, from, to, null, null);

    /// <summary>Moves the object's world position to <paramref name="to"/>.</summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        Vector3 start = Vector3.zero;
        return Add(gameObject, time, 0f, 1f, () => { start = tr.position; return 0f; },
            r => tr.position = Vector3.Lerp(start, to, r));
    }

    /// <summary>Fades the object's SpriteRenderer, or else the material colour of its renderers and its children's.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, 0f, to, () => ReadAlpha(gameObject), a => ApplyAlpha(gameObject.transform, a));
    }

    static float ReadAlpha(GameObject go)
    {
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null) return sprite.color.a;
        var renderer = go.GetComponent<Renderer>();
        return renderer != null && renderer.material != null ? renderer.material.color.a : 1f;
    }

    static void ApplyAlpha(Transform tr, float a)
    {
        var sprite = tr.GetComponent<SpriteRenderer>();
        if (sprite != null) { Color c = sprite.color; c.a = a; sprite.color = c; return; }
        var renderer = tr.GetComponent<Renderer>();
        if (renderer != null && renderer.material != null) { Color c = renderer.material.color; c.a = a; renderer.material.color = c; }
        for (int i = 0; i < tr.childCount; i++) ApplyAlpha(tr.GetChild(i), a);
    }

    /// <summary>Tweens the transform's local scale x.</summary>
    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        Transform tr = gameObject.transform;
        return Add(gameObject, time, 0f, to, () => tr.localScale.x, x => { Vector3 s = tr.localScale; s.x = x; tr.localScale = s; });
    }

    public static LTSeq sequence(bool initSequence = true) => new LTSeq();

    /// <summary>Stops every tween on the object without completing it.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr t in tweens.ToArray()) if (t.gameObject == gameObject) Remove(t);
    }

    /// <summary>The ease curve at ratio r (0..1).</summary>
    public static float Ease(LeanTweenType type, float r)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return In(r, 2);
            case LeanTweenType.easeOutQuad: return Out(r, 2);
            case LeanTweenType.easeInOutQuad: return InOut(r, 2);
            case LeanTweenType.easeInCubic: return In(r, 3);
            case LeanTweenType.easeOutCubic: return Out(r, 3);
            case LeanTweenType.easeInOutCubic: return InOut(r, 3);
            case LeanTweenType.easeInQuart: return In(r, 4);
            case LeanTweenType.easeOutQuart: return Out(r, 4);
            case LeanTweenType.easeInOutQuart: return InOut(r, 4);
            case LeanTweenType.easeInExpo: return r <= 0 ? 0 : Mathf.Pow(2, 10 * (r - 1));
            case LeanTweenType.easeOutExpo: return r >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * r);
            case LeanTweenType.easeInOutExpo:
                return r <= 0 ? 0 : r >= 1 ? 1 : r < 0.5f ? Mathf.Pow(2, 20 * r - 10) / 2 : (2 - Mathf.Pow(2, -20 * r + 10)) / 2;
            default: return r;
        }
    }

    static float In(float r, float p) => Mathf.Pow(r, p);
    static float Out(float r, float p) => 1 - Mathf.Pow(1 - r, p);
    static float InOut(float r, float p) => r < 0.5f ? Mathf.Pow(2 * r, p) / 2 : 1 - Mathf.Pow(2 - 2 * r, p) / 2;
}

public static class LeanTweenExt
{
    public static LTDescr LeanScaleX(this Transform transform, float to, float time) => LeanTween.scaleX(transform.gameObject, to, time);
}
