// Stand-in for Unity's Rigidbody (PhysicsModule): body state and forces kept as values; there is no simulation step.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_IsKinematic, m_UseGravity = true;
        Vector3 _velocity, _angularVelocity;

        public float mass { get => m_Mass; set => m_Mass = Mathf.Max(value, 1e-7f); }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public Vector3 linearVelocity { get => _velocity; set => _velocity = value; }
        public Vector3 velocity { get => _velocity; set => _velocity = value; }
        public Vector3 angularVelocity { get => _angularVelocity; set => _angularVelocity = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: _velocity += force * (Time.deltaTime / m_Mass); break;
                case ForceMode.Acceleration: _velocity += force * Time.deltaTime; break;
                case ForceMode.Impulse: _velocity += force / m_Mass; break;
                default: _velocity += force; break;
            }
        }
    }
}
