// Stand-in for the vehicle-physics asset's BikeController: a CarController driven by the input axes
// ("Vertical": throttle up, brake down; "Horizontal": steering), keeping the gear the drivetrain chooses.
using UnityEngine;

public class BikeController : CarController
{
    protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
    {
        float vertical = Input.GetAxis("Vertical");
        throttleInput = Mathf.Max(vertical, 0f);
        brakeInput = Mathf.Max(-vertical, 0f);
        steerInput = Input.GetAxis("Horizontal");
        handbrakeInput = 0f;
        clutchInput = 0f;
        startEngineInput = false;
        targetGear = drivetrain != null ? drivetrain.gear : 2;
    }
}
