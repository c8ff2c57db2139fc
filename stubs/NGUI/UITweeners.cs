// Plain stand-in for NGUI (UITweener, TweenAlpha, TweenPosition, TweenScale, TweenFill, TweenWidth, SpringPosition): not the toolkit itself.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// Moves a value from `from` to `to` over `duration` seconds (after `delay`) in Update, eased by `method`;
/// Once stops at the end and runs onFinished, Loop restarts, PingPong turns round.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    /// <summary>Use unscaled time.</summary>
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mDuration;
    float mAmountPerDelta = 1000f;
    float mFactor;

    /// <summary>Factor change per second; negative while playing in reverse.</summary>
    public float amountPerDelta
    {
        get
        {
            if (duration <= 0f) return 1000f * Mathf.Sign(mAmountPerDelta);
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    protected virtual void Start() => DoUpdate();

    protected virtual void Update() => DoUpdate();

    protected virtual void OnDisable() => mStarted = false;

    void DoUpdate()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += duration <= 0f ? amountPerDelta : amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }

        if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) => EventDelegate.Set(onFinished, del);
    public void SetOnFinished(EventDelegate del) => EventDelegate.Set(onFinished, del);
    public void AddOnFinished(EventDelegate.Callback del) => EventDelegate.Add(onFinished, del);
    public void RemoveOnFinished(EventDelegate del) => onFinished.Remove(del);

    /// <summary>Applies the eased factor to the tweened value.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
            case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
            case Method.EaseInOut: val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI); break;
            case Method.BounceIn: val = 1f - Bounce(1f - val); break;
            case Method.BounceOut: val = Bounce(val); break;
        }
        // The eased value goes straight to OnUpdate in this stub. NGUI's UITweener also passes it
        // through the tween's animationCurve first, so a custom curve set on a real tween has no
        // counterpart here.
        OnUpdate(val, isFinished);
    }

    static float Bounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }

    /// <summary>Plays towards `to` (forward) or back towards `from`.</summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        // Play only re-enables the tween here and waits for the next Update. NGUI's Play also
        // calls Update at once, so a real tween applies its first sample in the same call.
        if (!enabled) { mStarted = false; enabled = true; }
    }

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);

    /// <summary>Back to the start of the current direction, applied at once; the delay counts again.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Sets the tweened value for the eased factor (0 = from, 1 = to).</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Gets (or adds) the object's tween of the type and sets it to play forward once from the start.</summary>
    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.duration = duration;
        comp.mDuration = duration;
        comp.delay = delay;
        comp.mAmountPerDelta = duration > 0f ? Mathf.Abs(1f / duration) : 1000f;
        comp.style = Style.Once;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }
}

/// <summary>Tweens the alpha of the object's widget or panel.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    UIRect mRect;
    bool mCached;

    UIRect rect { get { if (!mCached) { mCached = true; mRect = GetComponent<UIRect>(); } return mRect; } }

    public float value
    {
        // Without a UIRect on the object, this stub only stores the alpha in a field. NGUI's
        // TweenAlpha also falls back to a SpriteRenderer's colour or the renderer's material.
        get => rect != null ? rect.alpha : mValue;
        set { mValue = value; if (rect != null) rect.alpha = value; }
    }
    float mValue = 1f;

    protected override void OnUpdate(float factor, bool isFinished) => value = Mathf.Lerp(from, to, factor);

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        var comp = Begin<TweenAlpha>(go, duration, delay);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

}

/// <summary>Tweens the local (or world) position.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get => worldSpace ? transform.position : transform.localPosition;
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) => value = from * (1f - factor) + to * factor;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) => Begin(go, duration, pos, false);

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        var comp = Begin<TweenPosition>(go, duration);
        comp.worldSpace = worldSpace;
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get => transform.localScale; set => transform.localScale = value; }

    protected override void OnUpdate(float factor, bool isFinished) => value = from * (1f - factor) + to * factor;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

}

/// <summary>Tweens the fill amount of the object's sprite.</summary>
public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 1f;
    UIBasicSprite mSprite;
    float mValue = 1f;

    public float value
    {
        get { if (mSprite == null) mSprite = GetComponent<UIBasicSprite>(); return mSprite != null ? mSprite.fillAmount : mValue; }
        set { mValue = value; if (mSprite == null) mSprite = GetComponent<UIBasicSprite>(); if (mSprite != null) mSprite.fillAmount = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) => value = Mathf.Lerp(from, to, factor);

    public static TweenFill Begin(GameObject go, float duration, float fill)
    {
        var comp = Begin<TweenFill>(go, duration);
        comp.from = comp.value;
        comp.to = fill;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

}

/// <summary>Tweens the width of the object's widget.</summary>
public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;
    UIWidget mWidget;

    UIWidget widget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }

    public int value { get => widget != null ? widget.width : 0; set { if (widget != null) widget.width = value; } }

    protected override void OnUpdate(float factor, bool isFinished) => value = Mathf.RoundToInt(from * (1f - factor) + to * factor);

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        var comp = Begin<TweenWidth>(widget.gameObject, duration);
        comp.from = widget.width;
        comp.to = width;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

}

/// <summary>Springs the position towards `target` each frame; stops and calls onFinished once there.</summary>
public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    /// <summary>How fast it closes in (share of the gap per second, exponentially).</summary>
    public float strength = 10f;
    public bool worldSpace;
    public bool ignoreTimeScale;
    public OnFinished onFinished;

    Vector3 position
    {
        get => worldSpace ? transform.position : transform.localPosition;
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        Vector3 before = position;
        Vector3 now = NGUIMath.SpringLerp(before, target, strength, delta);
        // This stub stops once the squared distance to the target is under a fixed 0.01. NGUI's
        // SpringPosition takes its stop threshold from the distance at the start of the spring, so
        // short and long moves stop relatively closer or farther.
        if ((now - target).sqrMagnitude < 0.01f)
        {
            position = target;
            enabled = false;
            onFinished?.Invoke();
        }
        else position = now;
    }

    /// <summary>Gets (or adds) the object's spring and starts it towards pos.</summary>
    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
