// Plain stand-in for TextMesh Pro (TMPro): not the library itself.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Left = 513, Center = 514, Right = 516,
    }

    public class TMP_FontAsset : ScriptableObject
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
    }

    /// <summary>Text kept with its colour, font, size and alignment; preferred sizes are estimated from the
    /// text (rich-text tags left out) at half the font size per character and 1.2 font sizes per line,
    /// wrapping at the rect's width when it has one. Drawing is a no-op.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        static readonly Regex Tags = new Regex("<[^>]*>");
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        public float alpha
        {
            get => color.a;
            set { Color c = color; c.a = value; color = c; }
        }

        public float preferredWidth
        {
            get
            {
                float widest = 0;
                foreach (string line in Lines()) widest = Mathf.Max(widest, line.Length * fontSize * 0.5f);
                return widest;
            }
        }

        public float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransform;
                float wrapWidth = rt != null ? rt.rect.width : 0f;
                int lines = 0;
                foreach (string line in Lines())
                {
                    float w = line.Length * fontSize * 0.5f;
                    lines += wrapWidth > 0 && w > wrapWidth ? Mathf.CeilToInt(w / wrapWidth) : 1;
                }
                return m_text.Length == 0 ? 0f : lines * fontSize * 1.2f;
            }
        }

        string[] Lines() => Tags.Replace(m_text, "").Split('\n');
    }

    /// <summary>Text drawn in the world with a MeshRenderer.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text { }

    /// <summary>Text drawn on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }
}
