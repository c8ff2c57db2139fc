// Plain stand-in for the Unity engine (colliders, Physics, Ray, LayerMask): not the engine itself.
// Colliders are axis-aligned boxes (rotation is ignored); queries go over the enabled colliders on active objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    /// <summary>
    /// Layers by name: the built-in ones, and each other name gets the next free user layer (8 up) the first
    /// time it is asked for, since the project's layer settings are not here.
    /// </summary>
    public static class LayerMask
    {
        private static readonly List<string> s_Names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = s_Names.IndexOf(layerName);
            if (i >= 0) return i;
            if (s_Names.Count >= 32) return -1;
            s_Names.Add(layerName);
            return s_Names.Count - 1;
        }
    }

    internal static class ColliderRegistry<T> where T : Component
    {
        private static readonly List<T> s_All = new List<T>();
        public static void Add(T c) { s_All.Add(c); }

        /// <summary>The live colliders on active objects in the layer mask that pass the filter.</summary>
        public static List<T> Live(int layerMask, System.Func<T, bool> enabled)
        {
            s_All.RemoveAll(c => c == null);
            return s_All.FindAll(c => enabled(c) && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0);
        }
    }

    public class Collider : Component
    {
        public Collider() { ColliderRegistry<Collider>.Add(this); }
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>Distance along the ray to the box, by the slab test; false when it misses or is past maxDistance.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var b = bounds;
            Vector3 min = b.min, max = b.max, o = ray.origin, d = ray.direction;
            float tMin = 0f, tMax = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            hitInfo = new RaycastHit { collider = this, distance = tMin, point = ray.GetPoint(tMin) };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class Collider2D : Component
    {
        public Collider2D() { ColliderRegistry<Collider2D>.Add(this); }
        public bool enabled { get; set; } = true;
        public Vector2 offset { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                var s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0f));
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>All hits along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in ColliderRegistry<Collider>.Live(layerMask, x => x.enabled))
                if (c.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }
    }
}
