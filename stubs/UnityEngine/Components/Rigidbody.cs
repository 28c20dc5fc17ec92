// Stand-in for Unity's Rigidbody (PhysicsModule): body state and forces kept as values; there is no simulation step.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_IsKinematic, m_UseGravity = true;

        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
    }
}
