// Stand-in for Unity's Transform and RectTransform (UnityEngine core module): hierarchy and TRS math, no renderer.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero, m_localScale = Vector3.one;
        Quaternion m_localRotation = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = Quaternion.Normalize(value); }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Scales are multiplied component by component, ignoring rotation. For example, parent
        /// scale (2,1,1) with a child turned 90 degrees about z gives (2,1,1) here, where Unity,
        /// which reads the world matrix, gives about (1,2,1). SetParent restores the world scale
        /// with the same rule.
        /// </summary>
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        static float Inv(float f) => Math.Abs(f) < 1e-12f ? 0f : 1f / f;
        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            return Vector3.Scale(new Vector3(Inv(m_localScale.x), Inv(m_localScale.y), Inv(m_localScale.z)), Quaternion.Inverse(m_localRotation) * (v - m_localPosition));
        }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public int childCount => m_children.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform parent) { for (var t = this; t != null; t = t.m_parent) if (t == parent) return true; return false; }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot set the parent: it would create a cycle."); return; }
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasActive = m_gameObject.activeInHierarchy;
            var go = m_gameObject;
            if (m_parent != null) m_parent.m_children.Remove(this); else go.m_scene?.roots.Remove(go);
            m_parent = p;
            if (p != null)
            {
                p.m_children.Add(this);
                if (p.m_gameObject.m_prefab) go.SetPrefabRecursive(); else if (!go.m_prefab) go.SetSceneRecursive(p.m_gameObject.m_scene);
            }
            else if (!go.m_prefab) go.m_scene?.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                if (p != null) { var ps = p.lossyScale; m_localScale = new Vector3(scale.x * Inv(ps.x), scale.y * Inv(ps.y), scale.z * Inv(ps.z)); }
                else m_localScale = scale;
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive != isActive && go.Live) Engine.HierarchyActiveChanged(go, isActive);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        Vector2 AnchorRef
        {
            get
            {
                if (!(m_parent is RectTransform p)) return Vector2.zero;
                var r = p.rect; var a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return r.position + Vector2.Scale(r.size, a);
            }
        }
        public Vector2 anchoredPosition
        {
            get { var r = AnchorRef; return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { var r = AnchorRef; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }
        Vector2 ParentSize => m_parent is RectTransform p ? p.rect.size : Vector2.zero;
        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                var size = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize; var sd = sizeDelta;
            float span = axis == Axis.Horizontal ? (anchorMax.x - anchorMin.x) * ps.x : (anchorMax.y - anchorMin.y) * ps.y;
            if (axis == Axis.Horizontal) sd.x = size - span; else sd.y = size - span;
            sizeDelta = sd;
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}
