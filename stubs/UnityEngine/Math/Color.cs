// Plain stand-in for the Unity engine (UnityEngine.Color, Color32, ColorUtility): not the engine itself.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>RGBA colour with float components in 0..1.</summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        /// <summary>
        /// Unity's Color also has presets such as red, green, blue, cyan and magenta, and the
        /// operators -, * and / (Color * float among them); this stub has only the presets below
        /// and +.
        /// </summary>
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color grey => gray;
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static Color Lerp(Color x, Color y, float t) => LerpUnclamped(x, y, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color x, Color y, float t) =>
            new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);

        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        public static bool operator ==(Color x, Color y) => ((Vector4)x) == ((Vector4)y);
        public static bool operator !=(Color x, Color y) => !(x == y);
        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

        public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => ((Vector4)this).GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    /// <summary>RGBA colour with byte components.</summary>
    [Serializable]
    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        public override string ToString() => string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
    }

    /// <summary>HTML colour strings: "#RGB", "#RRGGBB", "#RGBA", "#RRGGBBAA" or a colour name.</summary>
    public static class ColorUtility
    {
        static readonly Dictionary<string, uint> names = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", 0xff0000ff }, { "cyan", 0x00ffffff }, { "aqua", 0x00ffffff }, { "blue", 0x0000ffff }, { "darkblue", 0x0000a0ff },
            { "lightblue", 0xadd8e6ff }, { "purple", 0x800080ff }, { "yellow", 0xffff00ff }, { "lime", 0x00ff00ff },
            { "fuchsia", 0xff00ffff }, { "magenta", 0xff00ffff }, { "white", 0xffffffff }, { "silver", 0xc0c0c0ff },
            { "grey", 0x808080ff }, { "gray", 0x808080ff }, { "black", 0x000000ff }, { "orange", 0xffa500ff },
            { "brown", 0xa52a2aff }, { "maroon", 0x800000ff }, { "green", 0x008000ff }, { "olive", 0x808000ff },
            { "navy", 0x000080ff }, { "teal", 0x008080ff }
        };

        /// <summary>False for anything else (hex without the '#' included), leaving color opaque white.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.white;
            if (string.IsNullOrEmpty(htmlString)) return false;
            uint v;
            if (htmlString[0] != '#')
            {
                if (!names.TryGetValue(htmlString, out v)) return false;
            }
            else
            {
                string hex = htmlString.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    var wide = new System.Text.StringBuilder();
                    foreach (char ch in hex) wide.Append(ch).Append(ch);
                    hex = wide.ToString();
                }
                if (hex.Length == 6) hex += "FF";
                if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v)) return false;
            }
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }

        /// <summary>
        /// Unity's ColorUtility also has ToHtmlStringRGBA, which this stub lacks, so only the RGB
        /// form can be written back out.
        /// </summary>
        public static string ToHtmlStringRGB(Color color) { Color32 c = color; return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b); }
    }
}
