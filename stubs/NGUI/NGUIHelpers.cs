// Plain stand-in for NGUI (NGUITools, NGUIMath, NGUIText): not the toolkit itself.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    /// <summary>True when the object exists and is active in the hierarchy.</summary>
    public static bool GetActive(GameObject go) => go != null && go.activeInHierarchy;
}

public static class NGUIMath
{
    /// <summary>Moves from towards to; strength is how much of the gap closes per second (exponentially).</summary>
    public static float SpringLerp(float from, float to, float strength, float deltaTime)
        => Mathf.Lerp(from, to, SpringFactor(strength, deltaTime));

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
        => Vector3.Lerp(from, to, SpringFactor(strength, deltaTime));

    static float SpringFactor(float strength, float deltaTime)
        => deltaTime <= 0f ? 0f : 1f - Mathf.Exp(-strength * deltaTime);

    /// <summary>Slows the velocity down exponentially; returns the distance it covers in this step.</summary>
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        if (deltaTime <= 0f || strength <= 0f) return Vector3.zero;
        float keep = Mathf.Exp(-strength * deltaTime);
        Vector3 moved = velocity * ((1f - keep) / strength);
        velocity *= keep;
        return moved;
    }

    /// <summary>The 2D form of SpringDampen.</summary>
    public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
    {
        Vector3 v = velocity;
        Vector3 moved = SpringDampen(ref v, strength, deltaTime);
        velocity = v;
        return moved;
    }

    /// <summary>The offset that moves the rect inside the area, or (when the rect is larger) makes it cover the area.</summary>
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
        => new Vector2(Constrain(minRect.x, maxRect.x, minArea.x, maxArea.x), Constrain(minRect.y, maxRect.y, minArea.y, maxArea.y));

    static float Constrain(float rMin, float rMax, float aMin, float aMax)
    {
        bool larger = rMax - rMin > aMax - aMin;
        if (larger ? rMin > aMin : rMin < aMin) return aMin - rMin;
        if (larger ? rMax < aMax : rMax > aMax) return aMax - rMax;
        return 0f;
    }

    /// <summary>Bounds of every widget under content (itself included), in relativeTo's local space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (var w in content.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            foreach (var c in w.localCorners)
            {
                Vector3 p = relativeTo.InverseTransformPoint(w.cachedTransform.TransformPoint(c));
                if (!any) { min = max = p; any = true; }
                else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
            }
        }
        if (!any) return new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
        return new Bounds((min + max) * 0.5f, max - min);
    }
}

/// <summary>Text layout helpers: a fixed advance per character (half the font size, a full one for wide CJK glyphs).</summary>
public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }

    public static float CharWidth(char c, int fontSize) => (c >= 0x1100 ? 1f : 0.5f) * fontSize;

    /// <summary>Breaks the text into lines no wider than maxWidth (0 = no limit), at spaces where possible.</summary>
    public static List<string> WrapLines(string text, int fontSize, float maxWidth)
    {
        var lines = new List<string>();
        foreach (var raw in (text ?? "").Replace("\r", "").Split('\n'))
        {
            if (maxWidth <= 0f) { lines.Add(raw); continue; }
            int start = 0, lastSpace = -1;
            float w = 0f;
            for (int i = 0; i < raw.Length; i++)
            {
                if (raw[i] == ' ') lastSpace = i;
                w += CharWidth(raw[i], fontSize);
                if (w > maxWidth && i > start)
                {
                    int cut = lastSpace > start ? lastSpace : i;
                    lines.Add(raw.Substring(start, cut - start));
                    start = cut < raw.Length && raw[cut] == ' ' ? cut + 1 : cut;
                    lastSpace = -1;
                    w = 0f;
                    for (int k = start; k <= i; k++) w += CharWidth(raw[k], fontSize);
                }
            }
            lines.Add(raw.Substring(start));
        }
        return lines;
    }

    /// <summary>Width of the widest line and total height of the wrapped text.</summary>
    public static Vector2 CalculatePrintedSize(string text, int fontSize, float maxWidth)
    {
        var lines = WrapLines(StripSymbols(text), fontSize, maxWidth);
        float w = 0f;
        foreach (var l in lines)
        {
            float lw = 0f;
            foreach (var c in l) lw += CharWidth(c, fontSize);
            w = Mathf.Max(w, lw);
        }
        return new Vector2(w, lines.Count * fontSize);
    }

    /// <summary>Removes [..] colour and style tags.</summary>
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0) return text ?? "";
        return System.Text.RegularExpressions.Regex.Replace(text, @"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisu]|/?sub|/?sup|c|/c|/?url(?:=[^\]]*)?)\]", "");
    }
}
