// Stand-in for the UnityCar asset's CarDynamics: passes the axle settings on to the axles' wheels, at start and
// when asked again after a change. Grip and suspension rates stay on the axles: the plain WheelCollider has
// full grip and a fixed suspension.
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
    void Start()
    {
        SetWheelsParams();
        SetBrakes();
    }

    public void SetWheelsParams()
    {
        ForEachWheel((axle, wheel) =>
        {
            wheel.isPowered = axle.powered;
            wheel.maxSteeringAngle = axle.maxSteeringAngle;
        });
    }

    public void SetBrakes()
    {
        ForEachWheel((axle, wheel) =>
        {
            wheel.brakeFrictionTorque = axle.brakeFrictionTorque;
            wheel.handbrakeFrictionTorque = axle.handbrakeFrictionTorque;
        });
    }

    void ForEachWheel(System.Action<Axle, Wheel> apply)
    {
        Axles axles = GetComponent<Axles>();
        if (axles == null)
        {
            return;
        }
        foreach (Axle axle in new Axle[] { axles.frontAxle, axles.rearAxle })
        {
            foreach (Wheel wheel in new Wheel[] { axle.leftWheel, axle.rightWheel })
            {
                if (wheel != null)
                {
                    apply(axle, wheel);
                }
            }
        }
    }
}
