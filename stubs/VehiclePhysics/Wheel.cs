// Stand-in for the UnityCar asset's Wheel: one wheel, driven through the engine stand-in's WheelCollider on its
// object (added if missing). It applies drive torque, brake and handbrake torque and steering, and reports the
// slip of its contact: slip angle (degrees), slip ratio, slip velocity and lateral slip (m/s).
using UnityEngine;

public class Wheel : MonoBehaviour
{
    public bool isPowered;
    public float maxSteeringAngle;
    public float brakeFrictionTorque = 1500f;
    public float handbrakeFrictionTorque;

    public float driveTorque;
    public float brake;
    public float handbrake;
    public float steering;

    public float slipAngle;
    public float slipRatio;
    public float slipVelo;
    public float lateralSlip;

    WheelCollider wheelCollider;

    internal WheelCollider Collider
    {
        get
        {
            if (wheelCollider == null)
            {
                wheelCollider = GetComponent<WheelCollider>();
                if (wheelCollider == null)
                {
                    wheelCollider = gameObject.AddComponent<WheelCollider>();
                }
            }
            return wheelCollider;
        }
    }

    void FixedUpdate()
    {
        WheelCollider wc = Collider;
        wc.motorTorque = driveTorque;
        wc.brakeTorque = brake * brakeFrictionTorque + handbrake * handbrakeFrictionTorque;
        wc.steerAngle = steering * maxSteeringAngle;

        Rigidbody body = wc.attachedRigidbody;
        if (body == null || !wc.isGrounded)
        {
            slipAngle = slipRatio = slipVelo = lateralSlip = 0f;
            return;
        }
        Vector3 up = transform.up;
        Vector3 forward = Quaternion.AngleAxis(wc.steerAngle, up) * transform.forward;
        Vector3 velocity = body.GetPointVelocity(transform.TransformPoint(wc.center));
        float along = Vector3.Dot(velocity, forward);
        float across = Vector3.Dot(velocity, Vector3.Cross(up, forward));
        float surface = wc.rpm * 2f * Mathf.PI / 60f * wc.radius;
        slipVelo = Mathf.Sqrt((surface - along) * (surface - along) + across * across);
        slipRatio = (surface - along) / Mathf.Max(Mathf.Abs(along), 1f);
        slipAngle = Mathf.Atan2(across, Mathf.Abs(along)) * Mathf.Rad2Deg;
        lateralSlip = across;
    }
}
