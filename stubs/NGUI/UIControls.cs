// Plain stand-in for NGUI (UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UIPopupList, UIInput): not the toolkit itself.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of components that hold or drive widgets (grids, tables, buttons, toggles...).</summary>
public class UIWidgetContainer : MonoBehaviour { }

/// <summary>Tints the target widget by state (normal, hover, pressed, disabled) from the OnHover/OnPress messages.</summary>
public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);
    public Color pressed = new Color(0.72f, 0.64f, 0.48f, 1f);
    public Color disabledColor = Color.grey;

    protected State mState = State.Normal;
    protected Color mDefaultColor = Color.white;
    protected bool mInitDone;
    protected UIWidget mWidget;

    public virtual bool isEnabled { get => enabled; set => enabled = value; }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        if (mWidget != null) mDefaultColor = mWidget.color;
    }

    protected virtual void Awake() { if (!mInitDone) OnInit(); }

    protected virtual void OnDisable() { if (mInitDone && mState != State.Disabled) SetState(State.Normal, true); }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        if (mState == state) return;
        mState = state;
        UpdateColor();
    }

    void UpdateColor()
    {
        if (mWidget == null) return;
        switch (mState)
        {
            case State.Hover: mWidget.color = hover; break;
            case State.Pressed: mWidget.color = pressed; break;
            case State.Disabled: mWidget.color = disabledColor; break;
            default: mWidget.color = mDefaultColor; break;
        }
    }

    public virtual void OnHover(bool isOver)
    {
        if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
    }

    public virtual void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        if (isPressed) SetState(State.Pressed, false);
        else SetState(UICamera.hoveredObject == gameObject ? State.Hover : State.Normal, false);
    }
}

/// <summary>A clickable button: runs onClick when it gets the OnClick message and is enabled.</summary>
public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] bool mIsEnabled = true;

    /// <summary>Enabled and clickable; setting it also switches the collider and the Disabled state.</summary>
    public override bool isEnabled
    {
        get => enabled && mIsEnabled;
        set
        {
            mIsEnabled = value;
            var col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    /// <summary>The click, as UICamera delivers it: runs onClick unless disabled or already running.</summary>
    public virtual void OnClick()
    {
        if (current != null || !isEnabled || UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

/// <summary>A check box or, with a group number, a radio button. A click flips it; changes run onChange.</summary>
public class UIToggle : UIWidgetContainer
{
    public static List<UIToggle> list = new List<UIToggle>();
    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    /// <summary>Toggles with the same non-zero group are exclusive.</summary>
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get => mStarted ? mIsActive : startsActive;
        set { if (!mStarted || group == 0 || value) Set(value, true); }
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive, false);
    }

    /// <summary>Sets the state; before Start it only records the starting state.</summary>
    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            mIsActive = startsActive = state;
            return;
        }
        if (mIsActive == state) return;
        if (state && group != 0)
            foreach (var t in list.ToArray())
                if (t != this && t.group == group && t.mIsActive) t.Set(false, notify);
        mIsActive = state;
        if (notify && onChange.Count > 0)
        {
            var prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }

    /// <summary>The click, as UICamera delivers it: flips the value.</summary>
    public virtual void OnClick()
    {
        if (enabled && UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3) value = !value;
    }
}

/// <summary>A 0..1 bar: the foreground widget shows the value (fill amount for filled sprites, draw region otherwise); changes run onChange.</summary>
public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;
    [SerializeField] protected float mValue = 1f;

    public UIWidget foregroundWidget { get => mFG; set { mFG = value; ForceUpdate(); } }

    public float value
    {
        get => mValue;
        set
        {
            value = Mathf.Clamp01(value);
            if (mValue == value) return;
            mValue = value;
            ForceUpdate();
            var prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }

    protected virtual void Start() => ForceUpdate();

    /// <summary>Shows the value on the foreground widget.</summary>
    public virtual void ForceUpdate()
    {
        float v = value;
        bool horizontal = mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft;
        bool reversed = mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom;
        if (mFG != null)
        {
            if (mFG is UIBasicSprite sp && sp.type == UIBasicSprite.Type.Filled)
            {
                sp.fillDirection = horizontal ? UIBasicSprite.FillDirection.Horizontal : UIBasicSprite.FillDirection.Vertical;
                sp.invert = reversed;
                sp.fillAmount = v;
            }
            else if (horizontal) mFG.drawRegion = reversed ? new Vector4(1f - v, 0f, 1f, 1f) : new Vector4(0f, 0f, v, 1f);
            else mFG.drawRegion = reversed ? new Vector4(0f, 1f - v, 1f, 1f) : new Vector4(0f, 0f, 1f, v);
        }
    }
}

/// <summary>A progress bar the player can drag.</summary>
public class UISlider : UIProgressBar { }

/// <summary>A drop-down list; a click opens or closes it.</summary>
public class UIPopupList : UIWidgetContainer
{
    /// <summary>The open one.</summary>
    public static UIPopupList current;
    bool mOpen;

    /// <summary>Whether a popup list is open now.</summary>
    public static bool isOpen => current != null && current.mOpen;

    public void Show() { if (current != null && current != this) current.Close(); current = this; mOpen = true; }
    public void Close() { mOpen = false; if (current == this) current = null; }
    public virtual void OnClick() { if (mOpen) Close(); else if (enabled) Show(); }
    protected virtual void OnDisable() => Close();
}

/// <summary>A text field; its value is shown on its label.</summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = "";

    public string value
    {
        get => mValue;
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = value;
            EventDelegate.Execute(onChange);
        }
    }
}
