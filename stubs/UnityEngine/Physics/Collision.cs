// Stand-in for UnityEngine.Collision and ContactPoint: what OnCollisionEnter/Stay/Exit receive.
using System;

namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal Collider m_ThisCollider;
        internal Collider m_OtherCollider;
        internal float m_Separation;

        public Vector3 point { get { return m_Point; } }
        /// <summary>Points from the other collider toward this one.</summary>
        public Vector3 normal { get { return m_Normal; } }
        public Collider thisCollider { get { return m_ThisCollider; } }
        public Collider otherCollider { get { return m_OtherCollider; } }
        public float separation { get { return m_Separation; } }
    }

    /// <summary>Seen from the receiving side: collider, rigidbody and gameObject are the other side's.</summary>
    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Rigidbody;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];
        internal Vector3 m_RelativeVelocity;

        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Rigidbody; } }
        public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; } }
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
        /// <summary>The other side's velocity minus this side's.</summary>
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
    }
}
