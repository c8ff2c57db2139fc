// Plain stand-in for NGUI (UICamera, UIKeyNavigation): not the toolkit itself.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI event hub. It keeps the hovered and selected objects and the control scheme, and delivers UI
/// messages (OnClick, OnPress, OnHover, OnSelect, OnNavigate, OnKey...) to objects with Notify. Nothing reads
/// a device here: callers (or tests) deliver the events.
/// </summary>
public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }

    /// <summary>Enabled event cameras, first one is the main one.</summary>
    public static List<UICamera> list = new List<UICamera>();
    /// <summary>The scheme of the last input.</summary>
    public static ControlScheme currentScheme = ControlScheme.Mouse;
    /// <summary>Which touch the current event comes from: -1..-3 are the mouse buttons, -100 none.</summary>
    public static int currentTouchID = -100;

    static GameObject mHover, mSelected;
    static int mNotifying;

    /// <summary>The camera that draws the UI: the first UICamera's, else the main camera.</summary>
    public static Camera mainCamera
    {
        get
        {
            foreach (var c in list)
                if (c != null && c.enabled) { var cam = c.GetComponent<Camera>(); if (cam != null) return cam; }
            return Camera.main;
        }
    }

    /// <summary>The object under the pointer (or highlighted by the controller). Changing it sends OnHover(false) to the old one and OnHover(true) to the new.</summary>
    public static GameObject hoveredObject
    {
        get => mHover != null ? mHover : null;
        set
        {
            if (mHover == value) return;
            GameObject old = mHover;
            mHover = value;
            if (old != null) Notify(old, "OnHover", false);
            if (value != null && mHover == value) Notify(value, "OnHover", true);
        }
    }

    /// <summary>The object with the focus. Changing it sends OnSelect(false) to the old one and OnSelect(true) to the new.</summary>
    public static GameObject selectedObject
    {
        get => mSelected != null ? mSelected : null;
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) Notify(old, "OnSelect", false);
            if (value != null && mSelected == value) Notify(value, "OnSelect", true);
        }
    }

    /// <summary>Sends the message to every MonoBehaviour of an active object, as the UI does for its events.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (mNotifying > 10 || !NGUITools.GetActive(go)) return;
        mNotifying++;
        try { go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver); }
        finally { mNotifying--; }
    }

    /// <summary>
    /// Whether the screen point is over the UI, i.e. over one of the widgets of the hovered object (any point when no
    /// camera draws the UI).
    /// </summary>
    public static bool Raycast(Vector3 inPos)
    {
        GameObject h = hoveredObject;
        if (h == null || !h.activeInHierarchy) return false;
        Camera cam = mainCamera;
        if (cam == null) return true;
        foreach (var w in h.GetComponentsInChildren<UIWidget>())
        {
            var c = w.worldCorners;
            Vector3 a = cam.WorldToScreenPoint(c[0]), b = cam.WorldToScreenPoint(c[2]);
            if (inPos.x >= Mathf.Min(a.x, b.x) && inPos.x <= Mathf.Max(a.x, b.x) && inPos.y >= Mathf.Min(a.y, b.y) && inPos.y <= Mathf.Max(a.y, b.y))
                return true;
        }
        return false;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
}

/// <summary>
/// Keyboard/controller navigation between UI objects: OnNavigate(KeyCode) moves the hover to the explicit neighbour
/// (onUp/onDown/onLeft/onRight) or else the nearest navigable object in that direction; OnClick selects onClick.
/// </summary>
public class UIKeyNavigation : MonoBehaviour
{
    public enum Constraint { None, Vertical, Horizontal, Explicit }

    public static List<UIKeyNavigation> list = new List<UIKeyNavigation>();
    /// <summary>Frame of the last navigation, so only one move happens per frame.</summary>
    public static int mLastFrame;

    public Constraint constraint = Constraint.None;
    public GameObject onUp, onDown, onLeft, onRight, onClick;
    /// <summary>Takes the hover and selection when enabled.</summary>
    public bool startsSelected;

    /// <summary>Enabled, active, and its collider (if it has one) enabled.</summary>
    public bool isColliderEnabled
    {
        get
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            var c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }

    bool mStarted;

    protected virtual void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
        if (mStarted) StartCoroutine(StartColliderEnabled(0.01f));
    }

    protected virtual void Start()
    {
        mStarted = true;
        StartCoroutine(StartColliderEnabled(0.01f));
    }

    /// <summary>After a short real-time wait, a startsSelected item takes the hover and the selection.</summary>
    protected IEnumerator StartColliderEnabled(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        if (startsSelected && isColliderEnabled)
        {
            UICamera.hoveredObject = gameObject;
            UICamera.selectedObject = gameObject;
        }
    }

    protected virtual void OnDisable() { list.Remove(this); }

    public GameObject GetLeft() => Pick(onLeft, constraint == Constraint.Vertical, Vector3.left);
    public GameObject GetRight() => Pick(onRight, constraint == Constraint.Vertical, Vector3.right);
    public GameObject GetUp() => Pick(onUp, constraint == Constraint.Horizontal, Vector3.up);
    public GameObject GetDown() => Pick(onDown, constraint == Constraint.Horizontal, Vector3.down);

    GameObject Pick(GameObject link, bool blocked, Vector3 dir)
    {
        if (NGUITools.GetActive(link)) return link;
        if (blocked || constraint == Constraint.Explicit) return null;
        return Get(dir);
    }

    /// <summary>The nearest other active navigation item in the direction (world space), preferring ones in line.</summary>
    protected GameObject Get(Vector3 dir)
    {
        Vector3 from = transform.position;
        GameObject best = null;
        float bestScore = float.MaxValue;
        foreach (var nav in list)
        {
            if (nav == this || !nav.isColliderEnabled) continue;
            Vector3 d = nav.transform.position - from;
            float along = Vector3.Dot(d, dir);
            if (along <= 0.0001f) continue;
            float score = along + (d - dir * along).magnitude * 2f;
            if (score < bestScore) { bestScore = score; best = nav.gameObject; }
        }
        return best;
    }

    /// <summary>Moves the hover for an arrow key, once per frame.</summary>
    public virtual void OnNavigate(KeyCode key)
    {
        if (UIPopupList.isOpen || mLastFrame == Time.frameCount) return;
        mLastFrame = Time.frameCount;
        GameObject go = null;
        switch (key)
        {
            case KeyCode.LeftArrow: go = GetLeft(); break;
            case KeyCode.RightArrow: go = GetRight(); break;
            case KeyCode.UpArrow: go = GetUp(); break;
            case KeyCode.DownArrow: go = GetDown(); break;
        }
        if (go != null) UICamera.hoveredObject = go;
    }

    protected virtual void OnClick()
    {
        if (NGUITools.GetActive(onClick)) UICamera.selectedObject = onClick;
    }
}
