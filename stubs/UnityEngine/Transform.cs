// Plain stand-in for the Unity engine (UnityEngine.Transform, RectTransform): not the engine itself.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale relative to the parent; world values compose the parents' TRS.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal void CopyPlacementFrom(Transform o)
        {
            m_LocalPosition = o.m_LocalPosition; m_LocalRotation = o.m_LocalRotation; m_LocalScale = o.m_LocalScale;
            m_Parent = o.m_Parent;
            if (m_Parent is object) m_Parent.m_Children[m_Parent.m_Children.IndexOf(o)] = this;
            else Lifecycle.ReplaceRoot(o, this);
            foreach (var c in o.m_Children) { c.m_Parent = this; m_Children.Add(c); }
            o.m_Children.Clear();
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        /// <summary>World scale, ignoring the skew that rotated parents would add.</summary>
        public Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 Div(Vector3 v, Vector3 s) => new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent is null ? q : m_Parent.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = m_Parent is null ? p : m_Parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition), m_LocalScale);
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            var q = m_Parent is null ? v : m_Parent.InverseTransformVector(v);
            return Div(Quaternion.Inverse(m_LocalRotation) * q, m_LocalScale);
        }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent is object) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, while Unity
        /// throws a UnityException ("Transform child out of bounds").
        /// </summary>
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Moves under p (last child); worldPositionStays keeps the world placement. Activity changes run callbacks.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            if (p is object && p.IsChildOf(this)) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
            var go = m_GameObject;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                m_LocalScale = p is null ? ws : Div(ws, p.lossyScale);
            }
            if (go.m_InScene && was != go.activeInHierarchy) Lifecycle.ActiveChanged(go, !was);
        }

        internal void SetParentRaw(Transform p)
        {
            if (m_Parent is object) m_Parent.m_Children.Remove(this);
            else Lifecycle.RemoveRoot(this);
            m_Parent = p;
            if (p is object) p.m_Children.Add(this);
            else if (m_GameObject.m_InScene) Lifecycle.AddRoot(this);
        }

        List<Transform> Siblings => m_Parent is object ? m_Parent.m_Children : Lifecycle.s_Roots;
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (!s.Remove(this)) return;
            s.Insert(System.Math.Max(0, System.Math.Min(index, s.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>True for this transform itself and for any descendant of p.</summary>
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t is object; t = t.m_Parent) if (ReferenceEquals(t, p)) return true;
            return false;
        }
    }

    /// <summary>A Transform with a size and pivot for UI layout.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// The rect comes only from sizeDelta and pivot, as in Unity when the min and max anchors
        /// meet. There are no anchors here, so a stretched rect gets nothing from its parent's
        /// size. The defaults, size 100 by 100 with pivot 0.5, give x = -0.5 * 100 = -50, so the
        /// rect is (-50, -50, 100, 100).
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
