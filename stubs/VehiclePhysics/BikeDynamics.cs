// Stand-in for the vehicle-physics asset's BikeDynamics: the bike's CarDynamics, with its drivetrain and
// controller, its speed (velo, m/s), its forward speed (velo2, negative when rolling back) and whether it rides
// on the rear wheel alone (InWheelie).
using UnityEngine;

public class BikeDynamics : CarDynamics
{
    public float velo;
    public float velo2;

    public BikeDrivetrain drivetrain
    {
        get { return GetComponent<BikeDrivetrain>(); }
    }

    public BikeController carController
    {
        get { return GetComponent<BikeController>(); }
    }

    public bool InWheelie
    {
        get
        {
            Axles axles = GetComponent<Axles>();
            return axles != null && !Grounded(axles.frontAxle) && Grounded(axles.rearAxle);
        }
    }

    static bool Grounded(Axle axle)
    {
        return (axle.leftWheel != null && axle.leftWheel.Collider.isGrounded) || (axle.rightWheel != null && axle.rightWheel.Collider.isGrounded);
    }

    void FixedUpdate()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            velo = body.velocity.magnitude;
            velo2 = Vector3.Dot(body.velocity, transform.forward);
        }
    }
}
