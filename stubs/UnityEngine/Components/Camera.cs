// Stand-in for Unity's Camera, Light and ReflectionProbe: their settings, Camera.main lookup and counted probe renders; nothing is rendered.
namespace UnityEngine
{
    public enum LightType { Directional = 1, Point = 2 }
    public enum LightShadows { None = 0 }
    public enum ReflectionProbeMode { Baked = 0 }
    public enum ReflectionProbeRefreshMode { OnAwake = 0 }

    public class Camera : Behaviour, IHostDescribable
    {
        [SerializeField] float m_FieldOfView = 60f, m_NearClip = 0.3f, m_FarClip = 1000f, m_Depth;
        [SerializeField] int m_CullingMask = -1;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in Object.FindObjectsByType<Camera>(FindObjectsSortMode.None))
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = Mathf.Clamp(value, 1e-5f, 179f); }

        public string HostDescribe() => $"camera at {Vec(transform.position)} rot {Vec(transform.eulerAngles)} fov={m_FieldOfView:0.#}";
        internal static string Vec(Vector3 v) => $"({v.x:0.##}, {v.y:0.##}, {v.z:0.##})";
    }

    public class Light : Behaviour, IHostDescribable
    {
        [SerializeField] LightType m_Type = LightType.Point;
        [SerializeField] float m_Intensity = 1f, m_Range = 10f;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] LightShadows m_Shadows;

        public LightType type { get => m_Type; set => m_Type = value; }

        public string HostDescribe() => $"{m_Type} light {(enabled ? "on" : "off")} intensity={m_Intensity:0.##} {Renderer.Hex(m_Color)}" + (m_Type == LightType.Directional ? " rot " + Camera.Vec(transform.eulerAngles) : "");
    }

    public class ReflectionProbe : Behaviour, IHostDescribable
    {
        static int s_NextRenderId;
        [SerializeField] ReflectionProbeMode m_Mode;
        [SerializeField] ReflectionProbeRefreshMode m_RefreshMode;
        [System.NonSerialized] public int renderCount;

        /// <summary>
        /// Only counts the call and returns a new id, unlike Unity, where RenderProbe also renders
        /// the probe's cubemap.
        /// </summary>
        public int RenderProbe() { renderCount++; return ++s_NextRenderId; }

        public string HostDescribe() => $"reflection probe renders={renderCount}";
    }
}
