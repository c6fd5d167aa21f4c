// Stand-in for Unity's colliders (the engine is not rebuilt): each is only its world-space axis-aligned box.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        /// <summary>
        /// Capsule, mesh, wheel and terrain colliders add nothing, so their bounds are this unit
        /// box around the transform, whereas Unity sizes each collider's bounds from its own shape.
        /// </summary>
        public virtual Bounds bounds => Box(Vector3.zero, Vector3.one);

        // The axis-aligned box around the local box (c, s) turned, scaled and moved by the transform.
        internal Bounds Box(Vector3 c, Vector3 s)
        {
            Transform t = transform;
            Vector3 h = s * 0.5f;
            Bounds b = new Bounds(t.TransformPoint(c - h), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        public override Bounds bounds => Box(m_Center, m_Size);
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 c = t.TransformPoint(m_Center);
                float k = Math.Max((t.TransformPoint(m_Center + Vector3.right) - c).magnitude,
                    Math.Max((t.TransformPoint(m_Center + Vector3.up) - c).magnitude, (t.TransformPoint(m_Center + Vector3.forward) - c).magnitude));
                return new Bounds(c, Vector3.one * (2f * m_Radius * k));
            }
        }
    }

    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { }
    public class WheelCollider : Collider { }
    public class TerrainCollider : Collider { }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public Transform transform => collider.transform;
    }
}
