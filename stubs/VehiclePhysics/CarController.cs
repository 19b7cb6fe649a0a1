// Stand-in for the UnityCar vehicle-physics asset's CarController: the abstract input stage. Each physics step it
// takes the subclass's input, shifts and feeds the throttle to the Drivetrain (in reverse with autoReverse when
// braking at a stop), eases the steering in over time, and hands brake, handbrake and steering to the wheels.
using UnityEngine;

/// <summary>
/// Each physics step takes GetInput. With the Drivetrain's autoReverse, it shifts to reverse (gear
/// 0) when braking near standstill and back to first (gear 2) on throttle, swapping the pedals in
/// reverse. Steering eases toward the input over steerTime, or over steerReleaseTime on the way
/// back to centre, and every Wheel found at Start gets brake, handbrake and steering.
/// </summary>
public abstract class CarController : MonoBehaviour
{
    public float steerTime = 1.2f;
    public float veloSteerTime = 0.1f;
    public float steerReleaseTime = 0.6f;
    public float veloSteerReleaseTime = 0f;

    public float steering;

    protected Drivetrain drivetrain;
    Rigidbody body;
    Wheel[] wheels;

    protected virtual void Start()
    {
        drivetrain = GetComponent<Drivetrain>();
        body = GetComponent<Rigidbody>();
        wheels = GetComponentsInChildren<Wheel>();
    }

    protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);

    void FixedUpdate()
    {
        float throttleInput, brakeInput, steerInput, handbrakeInput, clutchInput;
        bool startEngineInput;
        int targetGear;
        GetInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput, out clutchInput, out startEngineInput, out targetGear);

        float speed = body != null ? body.velocity.magnitude : 0f;
        if (drivetrain != null)
        {
            if (drivetrain.autoReverse)
            {
                float forwardSpeed = body != null ? Vector3.Dot(body.velocity, transform.forward) : 0f;
                if (drivetrain.gear > 1 && forwardSpeed < 0.5f && brakeInput > 0f && throttleInput <= 0f)
                {
                    targetGear = 0;
                }
                else if (drivetrain.gear == 0 && forwardSpeed > -0.5f && throttleInput > 0f && brakeInput <= 0f)
                {
                    targetGear = 2;
                }
                if (drivetrain.gear == 0)
                {
                    float pedal = throttleInput;
                    throttleInput = brakeInput;
                    brakeInput = pedal;
                }
            }
            if (targetGear != drivetrain.gear)
            {
                drivetrain.Shift(targetGear);
            }
            drivetrain.throttle = Mathf.Clamp01(throttleInput);
        }

        float dt = Time.fixedDeltaTime;
        if (steerInput < steering)
        {
            float steerSpeed = steering > 0f ? 1f / (steerReleaseTime + veloSteerReleaseTime * speed) : 1f / (steerTime + veloSteerTime * speed);
            steering = Mathf.Max(steering - steerSpeed * dt, steerInput);
        }
        else if (steerInput > steering)
        {
            float steerSpeed = steering < 0f ? 1f / (steerReleaseTime + veloSteerReleaseTime * speed) : 1f / (steerTime + veloSteerTime * speed);
            steering = Mathf.Min(steering + steerSpeed * dt, steerInput);
        }

        foreach (Wheel wheel in wheels)
        {
            wheel.brake = Mathf.Clamp01(brakeInput);
            wheel.handbrake = Mathf.Clamp01(handbrakeInput);
            wheel.steering = steering;
        }
    }
}
