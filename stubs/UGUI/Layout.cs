// Stand-in for Unity's UI scrolling and layout (UnityEngine.UI ScrollRect, LayoutElement, LayoutRebuilder): scroll positions from RectTransform geometry; no auto layout.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IHostDescribable
    {
        /// <summary>
        /// Only Elastic exists here; Unity's MovementType also has Unrestricted and Clamped.
        /// </summary>
        public enum MovementType { Elastic = 1 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] private Vector2 m_Velocity;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }

        private RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set => SetNormalizedPosition(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }

        // View and content extents along an axis, in the view's local space (as Unity's m_ViewBounds / m_ContentBounds).
        private bool GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            viewMin = viewSize = contentMin = contentSize = 0f;
            var view = viewRect;
            if (m_Content == null || view == null) return false;
            var r = view.rect;
            viewMin = axis == 0 ? r.xMin : r.yMin;
            viewSize = axis == 0 ? r.width : r.height;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float min = float.MaxValue, max = float.MinValue;
            foreach (var c in corners)
            {
                var p = view.InverseTransformPoint(c);
                float v = axis == 0 ? p.x : p.y;
                min = Math.Min(min, v); max = Math.Max(max, v);
            }
            contentMin = min; contentSize = max - min;
            return true;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (!GetBounds(axis, out var vMin, out var vSize, out var cMin, out var cSize)) return 0f;
            if (cSize <= vSize || Mathf.Approximately(cSize, vSize)) return vMin > cMin ? 1f : 0f;
            return (vMin - cMin) / (cSize - vSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (!GetBounds(axis, out var vMin, out var vSize, out var cMin, out var cSize)) return;
            float hidden = cSize - vSize;
            float delta = vMin - value * hidden - cMin;
            if (Math.Abs(delta) <= 0.01f) return;
            var lp = m_Content.localPosition;
            if (axis == 0) lp.x += delta; else lp.y += delta;
            m_Content.localPosition = lp;
            if (axis == 0) m_Velocity.x = 0f; else m_Velocity.y = 0f;
            // Raised at once here, where Unity raises onValueChanged from LateUpdate once it sees
            // the bounds have moved.
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        public string HostDescribe()
        {
            if (m_Content == null) return "scroll (no content)";
            var p = normalizedPosition;
            return $"scroll ({p.x:0.##}, {p.y:0.##})";
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f, m_MinHeight = -1f, m_PreferredWidth = -1f, m_PreferredHeight = -1f, m_FlexibleWidth = -1f, m_FlexibleHeight = -1f;
        [SerializeField] private int m_LayoutPriority = 1;
        public virtual float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
        public virtual float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
    }

    // No layout groups are stood in for, so there is nothing to rebuild.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
