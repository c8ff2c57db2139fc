// Plain stand-in for NGUI (UIRect, UIWidget, UIBasicSprite, UISprite, UI2DSprite, UILabel, UIPanel, UIRoot): not the toolkit itself.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of widgets and panels: something with a transform and an alpha.</summary>
public abstract class UIRect : MonoBehaviour
{
    Transform mTrans;

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public abstract float alpha { get; set; }
}

/// <summary>A rectangle drawn in a panel: colour, size and pivot.</summary>
public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected Material mMat;

    /// <summary>Part of the widget that is drawn (x, y, z, w = left, bottom, right, top as 0..1).</summary>
    public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

    public virtual Color color { get => mColor; set => mColor = value; }
    public override float alpha { get => mColor.a; set => mColor.a = Mathf.Clamp01(value); }
    public virtual int width { get => mWidth; set => mWidth = Mathf.Max(0, value); }
    public virtual int height { get => mHeight; set => mHeight = Mathf.Max(0, value); }
    public Material material { get => mMat; set => mMat = value; }

    /// <summary>Pivot as 0..1 from the bottom-left corner.</summary>
    Vector2 pivotOffset
    {
        get
        {
            int i = (int)mPivot;
            return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
        }
    }

    /// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] localCorners
    {
        get
        {
            Vector2 o = pivotOffset;
            float x0 = -o.x * width, y0 = -o.y * height, x1 = x0 + width, y1 = y0 + height;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            var c = localCorners;
            for (int i = 0; i < 4; i++) c[i] = cachedTransform.TransformPoint(c[i]);
            return c;
        }
    }
}

/// <summary>Sprite drawing modes shared by UISprite and UI2DSprite.</summary>
public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected bool mInvert;

    public virtual Type type { get => mType; set => mType = value; }
    public FillDirection fillDirection { get => mFillDirection; set => mFillDirection = value; }
    /// <summary>How much of a Filled sprite is drawn, 0..1.</summary>
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
    public bool invert { get => mInvert; set => mInvert = value; }
}

/// <summary>A sprite taken by name from an atlas.</summary>
public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName;
    INGUIAtlas mAtlas;

    public INGUIAtlas atlas { get => mAtlas; set => mAtlas = value; }
    public string spriteName { get => mSpriteName; set => mSpriteName = value; }

    /// <summary>The atlas's entry for the name; null without an atlas or entry.</summary>
    public UISpriteData GetSprite(string name) => atlas != null && !string.IsNullOrEmpty(name) ? atlas.GetSprite(name) : null;
}

/// <summary>A sprite drawn from a Unity Sprite.</summary>
public class UI2DSprite : UIBasicSprite
{
    [SerializeField] Sprite mSprite;

    public Sprite sprite2D { get => mSprite; set => mSprite = value; }
}

/// <summary>A text widget. Resize overflows size the widget to the text laid out by NGUIText.</summary>
public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

    /// <summary>Outline / shadow colour.</summary>
    public Color effectColor = Color.black;

    public string text { get => mText; set { mText = value ?? ""; ProcessText(); } }
    public int fontSize { get => mFontSize; set { mFontSize = Mathf.Max(0, value); ProcessText(); } }
    public Overflow overflowMethod { get => mOverflow; set { mOverflow = value; ProcessText(); } }
    public NGUIText.Alignment alignment { get => mAlignment; set => mAlignment = value; }
    public override int width { get => base.width; set { base.width = value; ProcessText(); } }

    /// <summary>Size of the text as laid out inside the widget's width (any width for ResizeFreely).</summary>
    public Vector2 printedSize => NGUIText.CalculatePrintedSize(mText, mFontSize, mOverflow == Overflow.ResizeFreely ? 0f : mWidth);

    /// <summary>Applies the resize overflows to the widget's size.</summary>
    public void ProcessText()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        Vector2 s = printedSize;
        if (mOverflow == Overflow.ResizeFreely) mWidth = Mathf.Max(2, Mathf.CeilToInt(s.x));
        mHeight = Mathf.Max(2, Mathf.CeilToInt(s.y));
    }
}

/// <summary>Groups widgets: alpha for all of them, depth, and an optional clip region that can be scrolled.</summary>
public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector2 mClipOffset;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

    /// <summary>Raised when the clip offset moves (scrolling).</summary>
    public OnClippingMoved onClipMove;

    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }

    public Vector2 clipOffset
    {
        get => mClipOffset;
        set
        {
            if (mClipOffset == value) return;
            mClipOffset = value;
            onClipMove?.Invoke(this);
        }
    }
    public Vector4 finalClipRegion => new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
    public float width => mClipRange.z;
    public float height => mClipRange.w;
}

/// <summary>Top of a UI hierarchy, with the virtual screen size it is laid out for.</summary>
public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualWidth = 1280;

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    /// <summary>Sends the message to every object under every root.</summary>
    public static void Broadcast(string funcName, object param = null)
    {
        foreach (var r in list.ToArray())
            if (r != null) r.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }
}
