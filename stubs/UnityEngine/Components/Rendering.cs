// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, MeshFilter and Mesh: material slots with Unity's instancing, bounds; nothing is drawn.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Mesh : Object
    {
        [SerializeField] Bounds m_Bounds;
        /// <summary>
        /// Holds only the stored box, unlike Unity, where a Mesh also derives its bounds from its
        /// vertices, which this stub does not have.
        /// </summary>
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public class Renderer : Component, IHostDescribable
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] bool m_HasLocalBounds;
        [SerializeField] Bounds m_LocalBounds;
        HashSet<Material> _owned;

        Material[] Mats => m_Materials ??= new Material[0];
        HashSet<Material> Owned => _owned ??= new HashSet<Material>();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material sharedMaterial
        {
            get => Mats.Length > 0 ? Mats[0] : null;
            set { var a = Mats.Length > 0 ? (Material[])Mats.Clone() : new Material[1]; a[0] = value; m_Materials = a; }
        }
        public Material[] sharedMaterials { get => (Material[])Mats.Clone(); set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }

        // Reading materials replaces each shared material with this renderer's own copy "<name> (Instance)", once.
        public Material[] materials
        {
            get { for (int i = 0; i < Mats.Length; i++) Instance(i); return (Material[])Mats.Clone(); }
            set { sharedMaterials = value; foreach (var m in Mats) if (m != null) Owned.Add(m); }
        }

        Material Instance(int i)
        {
            var m = m_Materials[i];
            if (m == null || Owned.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            var a = (Material[])m_Materials.Clone();
            a[i] = copy;
            m_Materials = a;
            Owned.Add(copy);
            return copy;
        }

        public Bounds localBounds
        {
            get => m_HasLocalBounds ? m_LocalBounds : DefaultLocalBounds();
            set { m_LocalBounds = value; m_HasLocalBounds = true; }
        }
        public Bounds bounds => Collider.WorldBox(transform, localBounds.center, localBounds.size);

        protected virtual Bounds DefaultLocalBounds()
        {
            var f = GetComponent<MeshFilter>();
            return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
        }

        internal static string Hex(Color c)
        {
            static string B(float v) => ((int)System.Math.Round(System.Math.Clamp(v, 0f, 1f) * 255f)).ToString("X2");
            return "#" + B(c.r) + B(c.g) + B(c.b) + (c.a < 1f ? B(c.a) : "");
        }

        public virtual string HostDescribe()
        {
            var sb = new StringBuilder(enabled ? "" : "[renderer disabled] ").Append("materials:");
            foreach (var m in Mats)
            {
                if (m == null) { sb.Append(" (none)"); continue; }
                sb.Append(' ').Append(m.name);
                if (m.HasProperty("_BaseColor") || m.HasProperty("_Color")) sb.Append(' ').Append(Hex(m.color));
                if (m.mainTexture != null) sb.Append(" tex=").Append(m.mainTexture.name);
                sb.Append(';');
            }
            return sb.ToString().TrimEnd(';');
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        [SerializeField] Transform[] m_Bones = new Transform[0];
        [SerializeField] Transform m_RootBone;
        protected override Bounds DefaultLocalBounds() => m_Mesh != null ? m_Mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        protected override Bounds DefaultLocalBounds() => m_Sprite != null ? m_Sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
        public override string HostDescribe()
            => (enabled ? "" : "[renderer disabled] ") + "sprite: " + (m_Sprite == null ? "(none)" : m_Sprite.name) + " " + Hex(m_Color);
    }
}
