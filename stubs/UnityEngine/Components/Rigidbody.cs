// Stand-in for Unity's Rigidbody (PhysicsModule): body state kept as values; there is no simulation step.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_IsKinematic, m_UseGravity = true;

        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
    }
}
