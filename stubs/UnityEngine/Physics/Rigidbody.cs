// Stand-in for UnityEngine.Rigidbody, ForceMode and RigidbodyConstraints: forces and torques become velocities at each physics step, which move the transform.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        Vector3 velocityField;
        Vector3 angularVelocityField;
        Vector3 centerOfMassField;
        Vector3 inertiaTensorField;
        bool centerOfMassSet;
        bool inertiaTensorSet;
        [NonSerialized] bool sleeping;
        [NonSerialized] Vector3 acceleration;
        [NonSerialized] Vector3 velocityChange;
        [NonSerialized] Vector3 angularAcceleration;
        [NonSerialized] Vector3 angularVelocityChange;
        [NonSerialized] Vector3? movePosition;
        [NonSerialized] Quaternion? moveRotation;
        [NonSerialized] bool massFrameValid;
        [NonSerialized] Vector3 computedCenterOfMass;
        [NonSerialized] Vector3 computedInertiaTensor;

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        /// <summary>
        /// This stays identity unless it is set, whereas Unity computes this rotation from the
        /// colliders along with the inertia tensor.
        /// </summary>
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

        public Vector3 velocity { get { return velocityField; } set { velocityField = value; sleeping = false; } }
        public Vector3 angularVelocity { get { return angularVelocityField; } set { angularVelocityField = value; sleeping = false; } }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value) constraints |= RigidbodyConstraints.FreezeRotation;
                else constraints &= ~RigidbodyConstraints.FreezeRotation;
            }
        }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>In the body's unscaled local space; unless set, the centre of its colliders' box.</summary>
        public Vector3 centerOfMass
        {
            get { return centerOfMassSet ? centerOfMassField : MassFrame(true); }
            set { centerOfMassField = value; centerOfMassSet = true; }
        }

        public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }

        /// <summary>Diagonal inertia; unless set, that of a solid box the size of the body's colliders.</summary>
        public Vector3 inertiaTensor
        {
            get { return inertiaTensorSet ? inertiaTensorField : MassFrame(false); }
            set { inertiaTensorField = value; inertiaTensorSet = true; }
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            sleeping = false;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / m; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocityChange += force / m; break;
                default: velocityChange += force; break;
            }
        }

        /// <summary>A push away from the explosion (lowered by upwardsModifier), falling off linearly to zero at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = worldCenterOfMass - (explosionPosition - Vector3.up * upwardsModifier);
            float distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce((distance > 0f ? away / distance : Vector3.up) * explosionForce * falloff, mode);
        }

        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
        public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: angularAcceleration += ByInverseInertia(torque); break;
                case ForceMode.Acceleration: angularAcceleration += torque; break;
                case ForceMode.Impulse: angularVelocityChange += ByInverseInertia(torque); break;
                default: angularVelocityChange += torque; break;
            }
        }

        public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque), ForceMode.Force); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return velocityField + Vector3.Cross(angularVelocityField, worldPoint - worldCenterOfMass);
        }

        public void MovePosition(Vector3 position) { movePosition = position; }
        public void MoveRotation(Quaternion rot) { moveRotation = rot; }

        public void Sleep()
        {
            sleeping = true;
            velocityField = angularVelocityField = Vector3.zero;
        }

        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        /// <summary>World-space torque to angular acceleration through the inertia tensor.</summary>
        Vector3 ByInverseInertia(Vector3 torque)
        {
            Quaternion frame = transform.rotation * inertiaTensorRotation;
            Vector3 local = Quaternion.Inverse(frame) * torque;
            Vector3 inertia = inertiaTensor;
            local = new Vector3(Div(local.x, inertia.x), Div(local.y, inertia.y), Div(local.z, inertia.z));
            return frame * local;
        }

        static float Div(float a, float b) { return b > 0f ? a / b : 0f; }

        /// <summary>
        /// Unity derives the centre and tensor from the colliders' real shapes, but this stub wraps
        /// them all in one box. A lone sphere of radius r and uniform scale gets m/12·((2r)²+(2r)²)
        /// ≈ 0.67·m·r² per axis here, not a solid sphere's 0.4·m·r².
        /// </summary>
        Vector3 MassFrame(bool center)
        {
            if (!massFrameValid)
            {
                massFrameValid = true;
                Bounds box = new Bounds();
                bool any = false;
                Quaternion toLocal = Quaternion.Inverse(transform.rotation);
                foreach (Collider c in GetComponentsInChildren<Collider>(true))
                {
                    if (c.isTrigger || c.attachedRigidbody != this) continue;
                    Vector3 cc, cs;
                    c.LocalBox(out cc, out cs);
                    for (int i = 0; i < 8; i++)
                    {
                        Vector3 corner = cc + Vector3.Scale(cs * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
                        Vector3 p = toLocal * (c.transform.TransformPoint(corner) - transform.position);
                        if (!any) box = new Bounds(p, Vector3.zero);
                        else box.Encapsulate(p);
                        any = true;
                    }
                }
                Vector3 s = any ? box.size : Vector3.one;
                float m = mass > 0f ? mass : 1f;
                computedCenterOfMass = any ? box.center : Vector3.zero;
                computedInertiaTensor = new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (m / 12f);
                if (computedInertiaTensor.sqrMagnitude == 0f) computedInertiaTensor = Vector3.one * (m / 6f);
            }
            return center ? computedCenterOfMass : computedInertiaTensor;
        }

        // ---- the physics step (called by Physics.Simulate) ----

        internal bool IsLive { get { return !destroyed && gameObject.activeInHierarchy; } }
        internal bool IsDynamic { get { return !isKinematic; } }
        internal bool IsAwake { get { return !sleeping; } }

        /// <summary>Applies MovePosition/MoveRotation and gravity and the forces of this step to the velocities.</summary>
        internal void Accelerate(float dt)
        {
            massFrameValid = false;
            if (movePosition.HasValue) { transform.position = movePosition.Value; movePosition = null; }
            if (moveRotation.HasValue) { transform.rotation = moveRotation.Value; moveRotation = null; }
            if (!isKinematic && !sleeping)
            {
                Vector3 a = acceleration + (useGravity ? Physics.gravity : Vector3.zero);
                velocityField += a * dt + velocityChange;
                angularVelocityField += angularAcceleration * dt + angularVelocityChange;
            }
            acceleration = velocityChange = angularAcceleration = angularVelocityChange = Vector3.zero;
        }

        /// <summary>Drag, constraints, then the move of the transform by the velocities.</summary>
        internal void Move(float dt)
        {
            if (isKinematic || sleeping) return;
            velocityField *= Mathf.Clamp01(1f - drag * dt);
            angularVelocityField *= Mathf.Clamp01(1f - angularDrag * dt);
            velocityField = Constrain(velocityField, RigidbodyConstraints.FreezePositionX);
            angularVelocityField = Constrain(angularVelocityField, RigidbodyConstraints.FreezeRotationX);
            transform.position += velocityField * dt;
            // Unity caps angular speed at maxAngularVelocity, which this stub lacks, so the body
            // turns by its full angularVelocity: 100 rad/s over a 0.02 s step turns it 2 rad.
            float speed = angularVelocityField.magnitude;
            if (speed > 0f) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocityField / speed) * transform.rotation;
        }

        /// <summary>Zeroes the axes frozen by the three flags starting at firstAxis (X, then Y, Z).</summary>
        internal Vector3 Constrain(Vector3 v, RigidbodyConstraints firstAxis)
        {
            int flag = (int)firstAxis;
            if (((int)constraints & flag) != 0) v.x = 0f;
            if (((int)constraints & (flag << 1)) != 0) v.y = 0f;
            if (((int)constraints & (flag << 2)) != 0) v.z = 0f;
            return v;
        }
    }
}
