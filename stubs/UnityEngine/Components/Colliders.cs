// Stand-in for Unity's Collider and BoxCollider (PhysicsModule): shapes reduced to world axis-aligned bounds.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public Collider() { Physics.Hook(); }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set { m_IsTrigger = value; Physics.Hook(); } }
        /// <summary>
        /// Computed even when the collider is disabled or its object inactive, unlike Unity, which
        /// gives an empty box then.
        /// </summary>
        public Bounds bounds => WorldBounds();

        protected virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);

        // The eight corners of a local box taken to world space and enclosed.
        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center - h), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        protected override Bounds WorldBounds() => WorldBox(transform, m_Center, m_Size);
    }
}
