// Stand-in for the vehicle-physics asset's BoatController: the boat in play (Instance) and its steering
// sensitivity and auto-reverse settings. Each physics step the propeller pushes the hull along its heading with
// its drivetrain's throttle (astern in reverse gear), the water slows it and holds it from sliding sideways, and
// the rudder turns it by its controller's steering times steerSensivity while it moves.
using UnityEngine;

public class BoatController : MonoBehaviour
{
    public static BoatController Instance;

    public float steerSensivity = 1f;
    public bool autoReverse;

    const float Thrust = 4f, WaterDrag = 0.4f, TurnRadius = 8f;

    void Awake()
    {
        Instance = this;
    }

    void FixedUpdate()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        Drivetrain drivetrain = GetComponent<Drivetrain>();
        CarController controller = GetComponent<CarController>();
        if (body == null || body.isKinematic)
        {
            return;
        }
        float dt = Time.fixedDeltaTime;
        Vector3 forward = Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized;
        float along = Vector3.Dot(body.velocity, forward);
        float push = drivetrain == null ? 0f : drivetrain.throttle * (drivetrain.gear == 0 ? -1f : 1f);
        along += (push * Thrust - along * WaterDrag) * dt;
        body.velocity = forward * along;
        float steering = controller == null ? 0f : controller.steering;
        body.angularVelocity = Vector3.up * (along * steering * steerSensivity / TurnRadius);
    }
}
