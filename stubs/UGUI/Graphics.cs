// Stand-in for Unity's UI graphics (UnityEngine.UI Graphic/Image, UnityEngine Canvas/CanvasGroup): state only, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Only ScreenSpaceOverlay exists here; Unity's RenderMode also has ScreenSpaceCamera and
    /// WorldSpace.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0 }

    [RequireComponent(typeof(RectTransform)), DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private int m_SortingOrder;
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        /// <summary>
        /// Empty in this stub, where Unity runs the pending layout and graphic rebuilds of every
        /// canvas.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    [DisallowMultipleComponent]
    public sealed class CanvasGroup : Behaviour, IHostDescribable
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }

        // Walks the enabled groups from go upwards until one ignores its parents; false if any says no.
        internal static bool Allows(GameObject go, bool interaction)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!(interaction ? g.m_Interactable : g.m_BlocksRaycasts)) return false;
                if (g.m_IgnoreParentGroups) break;
            }
            return true;
        }

        public string HostDescribe()
        {
            var s = m_Alpha != 1f ? $"alpha {m_Alpha:0.##}" : "";
            if (!m_Interactable) s += " [not interactable]";
            if (!m_BlocksRaycasts) s += " [no raycasts]";
            return s.Length == 0 ? null : "group " + s.Trim();
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [System.NonSerialized] private float m_CrossFadeAlpha = 1f;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        // No tweening: the renderer alpha (what Toggle's checkmark uses) is set at once.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => m_CrossFadeAlpha = alpha;

        internal string DescribeState()
        {
            var s = "";
            if (m_Color.r != 1f || m_Color.g != 1f || m_Color.b != 1f || m_Color.a != 1f) s += $" color ({m_Color.r:0.##}, {m_Color.g:0.##}, {m_Color.b:0.##}, {m_Color.a:0.##})";
            if (m_CrossFadeAlpha == 0f) s += " [hidden]";
            if (!enabled) s += " [disabled]";
            return s;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;
    }

    public class Image : MaskableGraphic, IHostDescribable
    {
        /// <summary>
        /// Only Simple and Filled exist here; Unity's Image.Type also has Sliced and Tiled, and
        /// FillMethod also has Horizontal, Vertical, Radial90 and Radial180.
        /// </summary>
        public enum Type { Simple = 0, Filled = 3 }
        public enum FillMethod { Radial360 = 4 }
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        public string HostDescribe()
        {
            var s = m_Sprite;
            var d = (s != null ? $"image '{s.name}'" : "image") + DescribeState();
            if (m_Type == Type.Filled && m_FillAmount < 1f) d += $" fill {m_FillAmount:0.##}";
            return d == "image" ? null : d;
        }
    }
}
