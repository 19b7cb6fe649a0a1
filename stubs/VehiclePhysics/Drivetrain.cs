// Stand-in for the UnityCar asset's Drivetrain: engine and gearbox. Gear indexes gearRatios (0 reverse,
// 1 neutral, 2 first). The engine turns with the powered wheels through the gears; its torque (flat up to
// maxTorque, then held to maxPower, cut at maxRPM) times the ratio goes to the powered wheels. A shift takes
// shiftTime without drive; the automatic gearbox shifts up at maxPowerRPM and down when the lower gear stays
// below three quarters of it.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
    public float[] gearRatios = { -3.2f, 0f, 3.2f, 2.1f, 1.5f, 1.15f, 0.9f };
    public int gear = 2;
    public float finalDriveRatio = 3.4f;
    public float maxPower = 150f;
    public float maxPowerRPM = 5500f;
    public float maxTorque = 300f;
    public float minRPM = 1000f;
    public float maxRPM = 6500f;
    public float shiftTime = 0.5f;
    public bool automatic = true;
    public bool autoReverse;
    public bool changingGear;
    public float throttle;
    public float rpm = 1000f;

    int nextGear;
    float shiftTimer;
    Wheel[] wheels;

    internal Wheel[] Wheels
    {
        get
        {
            if (wheels == null)
            {
                wheels = GetComponentsInChildren<Wheel>();
            }
            return wheels;
        }
    }

    public void Shift(int targetGear)
    {
        if (changingGear || targetGear == gear || targetGear < 0 || targetGear >= gearRatios.Length)
        {
            return;
        }
        nextGear = targetGear;
        shiftTimer = shiftTime;
        changingGear = true;
    }

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        if (changingGear)
        {
            shiftTimer -= dt;
            if (shiftTimer <= 0f)
            {
                gear = nextGear;
                changingGear = false;
            }
        }

        int powered = 0;
        float wheelRpm = 0f;
        foreach (Wheel wheel in Wheels)
        {
            if (wheel.isPowered)
            {
                powered++;
                wheelRpm += wheel.Collider.rpm;
            }
        }
        if (powered > 0)
        {
            wheelRpm /= powered;
        }

        float ratio = gearRatios[gear] * finalDriveRatio;
        bool engaged = !changingGear && ratio != 0f;
        if (engaged)
        {
            rpm = Mathf.Clamp(Mathf.Abs(wheelRpm * ratio), minRPM, maxRPM);
        }
        else
        {
            rpm = Mathf.MoveTowards(rpm, minRPM + throttle * (maxRPM - minRPM), (maxRPM - minRPM) * dt);
        }

        float torque = 0f;
        if (engaged && rpm < maxRPM)
        {
            torque = throttle * Mathf.Min(maxTorque, maxPower * 1000f / (rpm * 2f * Mathf.PI / 60f));
        }
        foreach (Wheel wheel in Wheels)
        {
            wheel.driveTorque = wheel.isPowered ? torque * ratio / powered : 0f;
        }

        if (automatic && !changingGear && gear >= 2)
        {
            if (rpm >= maxPowerRPM && gear < gearRatios.Length - 1)
            {
                Shift(gear + 1);
            }
            else if (gear > 2 && rpm * gearRatios[gear - 1] / gearRatios[gear] < maxPowerRPM * 0.75f)
            {
                Shift(gear - 1);
            }
        }
    }
}
