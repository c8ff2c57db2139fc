// Plain stand-in for the Unity engine (Shader, Material, textures, Sprite, Font): not the engine itself.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps asset data in managed memory only: Shader numbers property names from 1 in the order
    /// they are first asked for, and Material, Texture2D and RenderTexture key values by those ids
    /// or keep pixels in row-major arrays.
    /// </summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        /// <summary>The same name always gives the same id.</summary>
        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
    }

    /// <summary>A material keeps the property values set on it; a property exists once it has been set.</summary>
    public class Material : Object
    {
        private readonly Dictionary<int, object> m_Props = new Dictionary<int, object>();

        public Material() { }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        private T Get<T>(int id, T fallback) { return m_Props.TryGetValue(id, out var v) && v is T t ? t : fallback; }

        /// <summary>
        /// HasProperty is true only for ids set on this material, unlike Unity, where it asks
        /// whether the shader declares the property.
        /// </summary>
        public bool HasProperty(int nameID) { return m_Props.ContainsKey(nameID); }
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public void SetFloat(int nameID, float value) { m_Props[nameID] = value; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public float GetFloat(int nameID) { return Get(nameID, 0f); }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public void SetColor(int nameID, Color value) { m_Props[nameID] = value; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public Color GetColor(int nameID) { return Get(nameID, Color.white); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public void SetVector(int nameID, Vector4 value) { m_Props[nameID] = value; }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_Props[nameID] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Pixels kept in memory, rows from the bottom; a blank texture is 1x1 white.</summary>
    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D() : this(1, 1) { Fill(Color.white); }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            m_Pixels = new Color[width * height];
        }

        public TextureFormat format { get; }

        private static Texture2D s_Black;
        public static Texture2D blackTexture
        {
            get { if (s_Black == null) { s_Black = new Texture2D(4, 4); s_Black.Fill(new Color(0f, 0f, 0f, 0f)); } return s_Black; }
        }

        private void Fill(Color c) { for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c; }

        public Color GetPixel(int x, int y)
        {
            if (m_Pixels.Length == 0) return Color.clear;
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            return m_Pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color;
        }

        public void SetPixels(Color[] colors, int miplevel = 0) { System.Array.Copy(colors, m_Pixels, Mathf.Min(colors.Length, m_Pixels.Length)); }

        /// <summary>Bilinear sample at normalized (u, v), clamped at the edges.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        /// <summary>Copies the rectangle from RenderTexture.active (black when none) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, rt != null ? rt.GetPixel((int)source.x + x, (int)source.y + y) : Color.black);
        }

        /// <summary>
        /// Apply does nothing here, while in Unity it uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }

    /// <summary>A render target holding one colour per pixel; a camera's Render clears it to its background.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        private Color[] m_Pixels;

        public RenderTexture() : this(1, 1, 0) { }
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width; this.height = height; this.depth = depth;
            m_Pixels = new Color[width * height];
        }

        public int depth { get; set; }
        internal void Clear(Color c) { for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c; }
        internal Color GetPixel(int x, int y)
        {
            return x >= 0 && y >= 0 && x < width && y < height ? m_Pixels[y * width + x] : Color.clear;
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// This stub never sets rect, so it stays zero-sized, unlike Unity, where it is the
        /// sprite's area in its texture.
        /// </summary>
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
    }

    public class Font : Object { }

    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    /// <summary>Only as far as <c>using static UnityEngine.GraphicsBuffer;</c> needs.</summary>
    public sealed class GraphicsBuffer { }
}
