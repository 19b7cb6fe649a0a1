// Stand-in for the vehicle-physics asset's HeliController: the helicopter in play (Instance). Each physics step it
// flies its Rigidbody from the input axes named like the helicopter's controls: "Throttle" climbs or sinks,
// "CyclicUpDown" and "CyclicLeftRight" fly it forward and sideways, "TailRotor" turns it; released, it hovers.
using UnityEngine;

public class HeliController : MonoBehaviour
{
    public static HeliController Instance;

    const float Speed = 12f, ClimbSpeed = 5f, TurnSpeed = 1f, Response = 6f;

    void Awake()
    {
        Instance = this;
    }

    void FixedUpdate()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body == null || body.isKinematic)
        {
            return;
        }
        Vector3 forward = Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized;
        Vector3 right = Vector3.Cross(Vector3.up, forward);
        Vector3 target = (forward * Input.GetAxis("CyclicUpDown") + right * Input.GetAxis("CyclicLeftRight")) * Speed + Vector3.up * (Input.GetAxis("Throttle") * ClimbSpeed);
        body.velocity = Vector3.MoveTowards(body.velocity, target, Response * Time.fixedDeltaTime);
        body.angularVelocity = Vector3.up * (Input.GetAxis("TailRotor") * TurnSpeed);
    }
}
