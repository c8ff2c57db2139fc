// Plain stand-in for NGUI (UIGrid, UITable, UIScrollView, UIDragObject): not the toolkit itself.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its children out in cells of cellWidth x cellHeight, maxPerLine to a line (0 = one line).</summary>
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;

    protected virtual void Start() => Reposition();

    /// <summary>The children to lay out (active ones only with hideInactive), in sorted order.</summary>
    public List<Transform> GetChildList() => ChildList(transform, hideInactive, sorting);

    /// <summary>Children in order (stable): by name, by x (left first) or by y (top first).</summary>
    internal static List<Transform> ChildList(Transform t, bool hideInactive, Sorting sorting)
    {
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        Func<Transform, Transform, int> cmp = null;
        switch (sorting)
        {
            case Sorting.Alphabetic: cmp = (a, b) => string.CompareOrdinal(a.name, b.name); break;
            case Sorting.Horizontal: cmp = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x); break;
            case Sorting.Vertical: cmp = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y); break;
        }
        if (cmp == null) return list;
        var order = new List<Transform>(list);
        list.Sort((a, b) => { int r = cmp(a, b); return r != 0 ? r : order.IndexOf(a).CompareTo(order.IndexOf(b)); });
        return list;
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
    }
}

/// <summary>Lays its children out in rows of `columns` cells sized by their widgets' bounds, with padding around each.</summary>
public class UITable : UIWidgetContainer
{
    public enum Direction { Down, Up }

    public int columns;
    public Direction direction = Direction.Down;
    public UIGrid.Sorting sorting = UIGrid.Sorting.None;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;

    /// <summary>Height the last Reposition took, padding included.</summary>
    public float tableHeight { get; private set; }
    /// <summary>Width the last Reposition took, padding included.</summary>
    public float tableWidth { get; private set; }

    protected virtual void Start() => Reposition();

    public List<Transform> GetChildList() => UIGrid.ChildList(transform, hideInactive, sorting);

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
    }
}

/// <summary>Content moved inside its panel's clip region: moving the transform shifts the clip offset the other way.</summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    /// <summary>Share of the view one unit of Scroll moves.</summary>
    public float scrollWheelFactor = 0.25f;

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
        RestrictWithinBounds();
    }

    /// <summary>Pulls the content back so it covers the view; true when it moved.</summary>
    public bool RestrictWithinBounds()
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
    public void UpdateScrollbars(bool recalculateBounds) => RestrictWithinBounds();
}

/// <summary>Drags an object with the pointer; only its settings' DragEffect is used here.</summary>
public class UIDragObject : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }
}
