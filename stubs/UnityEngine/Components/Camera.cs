// Plain stand-in for the Unity engine (UnityEngine.Camera): not the engine itself.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A camera looking down +z with a plain orthographic projection: its view is 2 * orthographicSize
    /// high and as wide as the screen's aspect (Screen.width/height) across its viewport rect.
    /// </summary>
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_All = new List<Camera>();

        public Camera() { s_All.Add(this); }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c == null);
                foreach (var c in s_All)
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        /// <summary>Normalized viewport rect on the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        private float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public Rect pixelRect { get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); } }
        public float aspect { get { var p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            float h = 2f * orthographicSize, w = h * aspect;
            return new Vector3(c.x + (position.x - 0.5f) * w, c.y + (position.y - 0.5f) * h, c.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = transform.position;
            float h = 2f * orthographicSize, w = h * aspect;
            return new Vector3((position.x - c.x) / w + 0.5f, (position.y - c.y) / h + 0.5f, position.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        /// <summary>A ray from the screen point on the near plane, straight along +z.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            position.z = nearClipPlane;
            return new Ray(ScreenToWorldPoint(position), Vector3.forward);
        }

        /// <summary>Nothing is drawn: the target texture is cleared to the background colour.</summary>
        public void Render()
        {
            targetTexture?.Clear(backgroundColor);
        }
    }
}
