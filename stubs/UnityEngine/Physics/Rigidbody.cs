// Stand-in for Unity's Rigidbody (the engine is not rebuilt): forces, gravity and drag integrated each physics step.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] RigidbodyConstraints m_Constraints;
        [SerializeField] Vector3 m_CenterOfMass;
        Vector3 vel, angVel, force, torque;

        public float mass { get => m_Mass; set => m_Mass = value; }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
        public Vector3 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }
        public Vector3 velocity { get => vel; set => vel = value; }
        public Vector3 angularVelocity { get => angVel; set => angVel = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public bool freezeRotation
        {
            get => (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => m_Constraints = value ? m_Constraints | RigidbodyConstraints.FreezeRotation : m_Constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public void AddRelativeForce(Vector3 f) => force += transform.rotation * f;
        public void AddRelativeForce(float x, float y, float z) => AddRelativeForce(new Vector3(x, y, z));
        public void AddTorque(Vector3 t) => torque += t;

        internal void Integrate(float dt)
        {
            if (!m_IsKinematic)
            {
                // Gravity is a fixed (0, -9.81, 0) here, where Unity uses Physics.gravity; below,
                // torque is divided by mass, where Unity divides by the inertia tensor.
                vel += (force / m_Mass + (m_UseGravity ? new Vector3(0f, -9.81f, 0f) : Vector3.zero)) * dt;
                vel *= Math.Max(0f, 1f - m_Drag * dt);
                angVel += torque / m_Mass * dt;
                vel = Keep(vel, 2);
                angVel = Keep(angVel, 16);
                if (vel != Vector3.zero) transform.position += vel * dt;
                if (angVel != Vector3.zero) transform.rotation = Quaternion.AngleAxis(angVel.magnitude * dt * Mathf.Rad2Deg, angVel) * transform.rotation;
            }
            force = torque = Vector3.zero;
        }

        Vector3 Keep(Vector3 v, int xFlag)
        {
            int c = (int)m_Constraints;
            return new Vector3((c & xFlag) != 0 ? 0f : v.x, (c & xFlag * 2) != 0 ? 0f : v.y, (c & xFlag * 4) != 0 ? 0f : v.z);
        }
    }
}
