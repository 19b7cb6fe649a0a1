// Stand-in for UnityEngine.WheelCollider and WheelHit: a ray down finds the ground; there the wheel holds its body up, pushes, brakes, grips and steers it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds only point, normal and collider; Unity's WheelHit also gives force, forward and
    /// sideways slip and their directions.
    /// </summary>
    public struct WheelHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; set; }
    }

    public class WheelCollider : Collider
    {
        const float DefaultWheelBase = 2.5f;

        [NonSerialized] bool grounded;
        [NonSerialized] RaycastHit groundHit;
        [NonSerialized] float rpmField;
        [NonSerialized] float spinAngle;

        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        float motorTorqueField;

        /// <summary>A wheel given torque wakes its body, as the engine does.</summary>
        public float motorTorque
        {
            get { return motorTorqueField; }
            set
            {
                motorTorqueField = value;
                Rigidbody body = attachedRigidbody;
                if (value != 0f && body != null) body.WakeUp();
            }
        }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }

        public float rpm { get { return rpmField; } }
        public bool isGrounded { get { return grounded; } }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            if (!grounded) return false;
            hit.point = groundHit.point;
            hit.normal = groundHit.normal;
            hit.collider = groundHit.collider;
            return true;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            float travel = grounded ? Mathf.Clamp(groundHit.distance - radius, 0f, suspensionDistance) : suspensionDistance;
            pos = transform.TransformPoint(center) - transform.up * travel;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Quaternion.Euler(spinAngle, 0f, 0f);
        }

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * (radius * 2f);
        }

        Vector3 Forward { get { return transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward; } }
        float RestDistance { get { return radius + suspensionDistance * 0.5f; } }

        // ---- the physics step (called by Physics.Simulate) ----

        /// <summary>Casts the wheel's ray: from its centre down by the suspension travel and the radius.</summary>
        internal void Probe()
        {
            Rigidbody body = attachedRigidbody;
            int layer = gameObject.layer;
            List<RaycastHit> hits = Physics.Cast(transform.TransformPoint(center), -transform.up, 0f, suspensionDistance + radius, false,
                c => !c.isTrigger && (body == null || c.attachedRigidbody != body) && !Physics.GetIgnoreLayerCollision(layer, c.gameObject.layer));
            grounded = hits.Count > 0;
            groundHit = grounded ? hits[0] : new RaycastHit();
        }

        /// <summary>Turns the grounded wheels of a body into changes of its velocity and yaw.</summary>
        internal static void Drive(Rigidbody body, List<WheelCollider> wheels, float dt)
        {
            Transform t = body.transform;
            Vector3 up = t.up;
            Vector3 v = body.velocity;
            float brake = 0f, steer = 0f, frontZ = 0f, rearZ = 0f;
            int groundedCount = 0, steered = 0, steering = 0, others = 0;
            Vector3 drive = Vector3.zero;
            foreach (WheelCollider w in wheels)
            {
                float z = Vector3.Dot(w.transform.TransformPoint(w.center) - t.position, t.forward);
                if (Mathf.Abs(w.steerAngle) > 0.01f) { steering++; frontZ += z; }
                else { others++; rearZ += z; }
                if (!w.grounded) continue;
                groundedCount++;
                float r = w.radius > 0f ? w.radius : 0.5f;
                drive += Vector3.ProjectOnPlane(w.Forward, up).normalized * (w.motorTorque / r);
                brake += Mathf.Abs(w.brakeTorque) / r;
                if (Mathf.Abs(w.steerAngle) > 0.01f) { steer += w.steerAngle; steered++; }
            }
            if (groundedCount == 0) return;
            float m = body.mass > 0f ? body.mass : 1f;

            // The ground holds the body up.
            float into = Vector3.Dot(v, up);
            if (into < 0f) v -= up * into;
            // Motor, then brakes (never past a stop), then full sideways grip.
            v += drive / m * dt;
            Vector3 forward = Vector3.ProjectOnPlane(t.forward, up).normalized;
            float along = Vector3.Dot(v, forward);
            float slow = Mathf.Min(Mathf.Abs(along), brake / m * dt);
            v -= forward * (Mathf.Sign(along) * slow);
            along -= Mathf.Sign(along) * slow;
            Vector3 right = Vector3.Cross(up, forward);
            // All sideways speed is removed at once; in Unity the wheel slides by its
            // sidewaysFriction curve, which this stub does not have.
            v -= right * Vector3.Dot(v, right);
            body.velocity = body.Constrain(v, RigidbodyConstraints.FreezePositionX);

            // Steering: a bicycle model, yaw rate = speed * tan(steer) / wheel base.
            float yaw = 0f;
            if (steered > 0)
            {
                float wheelBase = steering > 0 && others > 0 ? Mathf.Abs(frontZ / steering - rearZ / others) : DefaultWheelBase;
                if (wheelBase < 0.01f) wheelBase = DefaultWheelBase;
                yaw = along * Mathf.Tan(steer / steered * Mathf.Deg2Rad) / wheelBase;
            }
            body.angularVelocity = body.Constrain(up * yaw, RigidbodyConstraints.FreezeRotationX);
        }

        /// <summary>Sets the body at the rest height of its grounded wheels' suspension (after the move).</summary>
        internal static void Hold(Rigidbody body, List<WheelCollider> wheels)
        {
            float lift = 0f;
            int count = 0;
            foreach (WheelCollider w in wheels)
            {
                if (!w.grounded) continue;
                lift += w.RestDistance - w.groundHit.distance;
                count++;
            }
            if (count == 0) return;
            // The body is set straight at rest height; in Unity the suspensionSpring's spring and
            // damper push it there by force.
            Vector3 move = body.Constrain(body.transform.up * (lift / count), RigidbodyConstraints.FreezePositionX);
            body.transform.position += move;
        }

        /// <summary>Reports rpm from the body's speed at the wheel, and turns the wheel for GetWorldPose.</summary>
        internal void Turn(float dt)
        {
            Rigidbody body = attachedRigidbody;
            float r = radius > 0f ? radius : 0.5f;
            float speed = body == null ? 0f : Vector3.Dot(body.GetPointVelocity(transform.TransformPoint(center)), Forward);
            // Here rpm follows the body's speed exactly; in Unity the wheel spins on its own and
            // can slip against the ground.
            rpmField = speed / (2f * Mathf.PI * r) * 60f;
            spinAngle = Mathf.Repeat(spinAngle + rpmField / 60f * 360f * dt, 360f);
        }
    }
}
