// Plain stand-in for NGUI (UIGrid, UITable, UIScrollView, UIDragObject): not the toolkit itself.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its children out in cells of cellWidth x cellHeight, maxPerLine to a line (0 = one line).</summary>
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;
    /// <summary>Order used with Sorting.Custom.</summary>
    public Comparison<Transform> onCustomSort;
    /// <summary>Called after each Reposition.</summary>
    public Action onReposition;
    /// <summary>Set to lay out on the next Update.</summary>
    public bool repositionNow;

    protected virtual void Start() => Reposition();

    protected virtual void Update()
    {
        if (repositionNow) { repositionNow = false; Reposition(); }
    }

    /// <summary>The children to lay out (active ones only with hideInactive), in sorted order.</summary>
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        Comparison<Transform> cmp = null;
        switch (sorting)
        {
            case Sorting.Alphabetic: cmp = (a, b) => string.CompareOrdinal(a.name, b.name); break;
            case Sorting.Horizontal: cmp = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x); break;
            case Sorting.Vertical: cmp = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y); break;
            case Sorting.Custom: cmp = onCustomSort; break;
        }
        if (cmp != null) StableSort(list, cmp);
        return list;
    }

    internal static void StableSort(List<Transform> list, Comparison<Transform> cmp)
    {
        var idx = new Dictionary<Transform, int>();
        for (int i = 0; i < list.Count; i++) idx[list[i]] = i;
        list.Sort((a, b) => { int r = cmp(a, b); return r != 0 ? r : idx[a].CompareTo(idx[b]); });
    }

    /// <summary>Places the children: left to right then down (Horizontal), or down then right (Vertical), from the grid's origin.</summary>
    public virtual void Reposition()
    {
        var list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            Transform t = list[i];
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(along * cellWidth, -line * cellHeight, z)
                : new Vector3(line * cellWidth, -along * cellHeight, z);
        }
        onReposition?.Invoke();
    }
}

/// <summary>Lays its children out in rows of `columns` cells sized by their widgets' bounds, with padding around each.</summary>
public class UITable : UIWidgetContainer
{
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public Comparison<Transform> onCustomSort;
    public Action onReposition;
    public bool repositionNow;

    /// <summary>Height the last Reposition took, padding included.</summary>
    public float tableHeight { get; private set; }
    /// <summary>Width the last Reposition took, padding included.</summary>
    public float tableWidth { get; private set; }

    protected virtual void Start() => Reposition();

    protected virtual void Update()
    {
        if (repositionNow) { repositionNow = false; Reposition(); }
    }

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        Comparison<Transform> cmp = null;
        switch (sorting)
        {
            case Sorting.Alphabetic: cmp = (a, b) => string.CompareOrdinal(a.name, b.name); break;
            case Sorting.Horizontal: cmp = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x); break;
            case Sorting.Vertical: cmp = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y); break;
            case Sorting.Custom: cmp = onCustomSort; break;
        }
        if (cmp != null) UIGrid.StableSort(list, cmp);
        return list;
    }

    public virtual void Reposition()
    {
        var list = GetChildList();
        int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
        int rows = list.Count == 0 ? 0 : (list.Count + cols - 1) / cols;
        var bounds = new Bounds[list.Count];
        var colW = new float[cols];
        var rowH = new float[rows];
        for (int i = 0; i < list.Count; i++)
        {
            bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
            colW[i % cols] = Mathf.Max(colW[i % cols], bounds[i].size.x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], bounds[i].size.y);
        }
        float sign = direction == Direction.Down ? -1f : 1f;
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < list.Count; c++)
            {
                int i = r * cols + c;
                Bounds b = bounds[i];
                float cy = direction == Direction.Down ? -(y + padding.y) - b.max.y : y + padding.y - b.min.y;
                Transform t = list[i];
                t.localPosition = new Vector3(x + padding.x - b.min.x, cy, t.localPosition.z);
                x += colW[c] + padding.x * 2f;
            }
            y += rowH[r] + padding.y * 2f;
        }
        float w = 0f;
        foreach (var cw in colW) w += cw + padding.x * 2f;
        tableWidth = list.Count == 0 ? 0f : w;
        tableHeight = y;
        onReposition?.Invoke();
    }
}

/// <summary>Content moved inside its panel's clip region: moving the transform shifts the clip offset the other way.</summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public UIDragObject.DragEffect dragEffect = UIDragObject.DragEffect.MomentumAndSpring;
    /// <summary>Share of the view one unit of Scroll moves.</summary>
    public float scrollWheelFactor = 0.25f;
    public bool restrictWithinPanel = true;
    public UIPanel.OnClippingMoved onClipMove;

    UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    public bool canMoveHorizontally => movement != Movement.Vertical;
    public bool canMoveVertically => movement != Movement.Horizontal;

    /// <summary>Bounds of the content in this object's local space.</summary>
    public Bounds bounds => NGUIMath.CalculateRelativeWidgetBounds(transform, transform);

    /// <summary>Moves the content by the local offset and the clip region with it.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
        onClipMove?.Invoke(panel);
    }

    /// <summary>View rect (min, max) in content space.</summary>
    void ViewRect(out Vector2 min, out Vector2 max)
    {
        Vector4 c = panel != null ? panel.finalClipRegion : Vector4.zero;
        min = new Vector2(c.x - c.z * 0.5f, c.y - c.w * 0.5f);
        max = new Vector2(c.x + c.z * 0.5f, c.y + c.w * 0.5f);
    }

    /// <summary>Shows the part of the content at x, y (0..1 from left / top).</summary>
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Bounds b = bounds;
        ViewRect(out Vector2 vMin, out Vector2 vMax);
        Vector2 view = vMax - vMin;
        Vector3 move = Vector3.zero;
        if (canMoveHorizontally && b.size.x > view.x)
            move.x = vMin.x - (b.min.x + (b.size.x - view.x) * Mathf.Clamp01(x));
        if (canMoveVertically && b.size.y > view.y)
            move.y = vMax.y - (b.max.y - (b.size.y - view.y) * Mathf.Clamp01(y));
        if (move != Vector3.zero) MoveRelative(move);
    }

    /// <summary>Back to the start: left / top of the content.</summary>
    public void ResetPosition() => SetDragAmount(0f, 0f, false);

    /// <summary>Moves by delta (positive = towards the start) times scrollWheelFactor of the view, kept within the content.</summary>
    public void Scroll(float delta)
    {
        if (!enabled || delta == 0f) return;
        ViewRect(out Vector2 vMin, out Vector2 vMax);
        Vector2 view = vMax - vMin;
        Vector3 move = canMoveVertically ? new Vector3(0f, -delta * scrollWheelFactor * view.y, 0f)
            : new Vector3(delta * scrollWheelFactor * view.x, 0f, 0f);
        MoveRelative(move);
        if (restrictWithinPanel) RestrictWithinBounds(true);
    }

    /// <summary>Pulls the content back so it covers the view; true when it moved.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        Bounds b = bounds;
        ViewRect(out Vector2 vMin, out Vector2 vMax);
        Vector2 o = NGUIMath.ConstrainRect(new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y), vMin, vMax);
        if (!canMoveHorizontally) o.x = 0f;
        if (!canMoveVertically) o.y = 0f;
        if (o.sqrMagnitude < 0.0001f) return false;
        MoveRelative(new Vector3(o.x, o.y, 0f));
        return true;
    }

    /// <summary>There are no scroll bars here; keeps the content within the view as their update would.</summary>
    public void UpdateScrollbars(bool recalculateBounds) { if (restrictWithinPanel) RestrictWithinBounds(true); }
}

/// <summary>Drag behaviour settings; the drag itself comes from input, which this stand-in does not read.</summary>
public class UIDragObject : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public Transform target;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
}
