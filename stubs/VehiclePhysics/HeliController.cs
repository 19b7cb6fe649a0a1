// Stand-in for the vehicle-physics asset's HeliController: the helicopter in play (Instance). Each physics step it
// flies its Rigidbody from the controls its subclass gives (GetInput): the throttle climbs or sinks, the cyclic's up/down
// and left/right fly it forward and sideways, the tail rotor turns it; released, it hovers.
using UnityEngine;

public abstract class HeliController : MonoBehaviour
{
    public static HeliController Instance;

    const float Speed = 12f, ClimbSpeed = 5f, TurnSpeed = 1f, Response = 6f;

    void Awake()
    {
        Instance = this;
    }

    protected abstract void GetInput(out float throttle, out float cyclicUpDown, out float cyclicLeftRight, out float tailRotor);

    void FixedUpdate()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body == null || body.isKinematic)
        {
            return;
        }
        float throttle, cyclicUpDown, cyclicLeftRight, tailRotor;
        GetInput(out throttle, out cyclicUpDown, out cyclicLeftRight, out tailRotor);
        Vector3 forward = Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized;
        Vector3 right = Vector3.Cross(Vector3.up, forward);
        Vector3 target = (forward * cyclicUpDown + right * cyclicLeftRight) * Speed + Vector3.up * (throttle * ClimbSpeed);
        body.velocity = Vector3.MoveTowards(body.velocity, target, Response * Time.fixedDeltaTime);
        body.angularVelocity = Vector3.up * (tailRotor * TurnSpeed);
    }
}
