// Plain stand-in for the Unity engine (Renderer and its kinds): not the engine itself. Nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>Keeps its drawing settings. Reading material gives this renderer its own copy of the shared one.</summary>
    public class Renderer : Component
    {
        private Material m_Shared, m_Instance;

        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get { return m_Shared ??= new Material { name = "Default-Material" }; }
            set { m_Shared = value; m_Instance = null; }
        }

        public Material material
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    m_Shared = m_Instance;
                }
                return m_Instance;
            }
            set { m_Shared = m_Instance = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Vector2 m_Size;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; if (value != null) m_Size = value.rect.size / value.pixelsPerUnit; }
        }

        public Color color { get; set; } = Color.white;
        /// <summary>Drawn size in world units; setting the sprite resets it to the sprite's size.</summary>
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>A polyline: the positions are kept; positionCount resizes them (new ones are zero).</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, Mathf.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }
}
