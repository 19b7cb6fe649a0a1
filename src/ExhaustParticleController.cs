/*
 * Scales exhaust particle emission and opacity with engine rpm, and boosts them while the throttle
 * is pressed. Update works out a target intensity, and the Intensity setter clamps it and writes
 * it to the particle system.
 */
using UnityEngine;

public class ExhaustParticleController : MonoBehaviour
{
    public ParticleSystem particle;
    public Drivetrain drivetrain;

    private float newIntensity;

    private float intensity = 0.2f;
    float Intensity
    {
        get
        {
            return intensity;
        }
        set
        {
            // The clamp to 0.1–1 keeps the emission rate between 1.4 and 14 and the alpha between
            // 0.1 and 1.
            intensity = Mathf.Clamp(value, 0.1f, 1.0f);
            if (particle != null)
            {
                particle.emissionRate = 14.0f * intensity;
                Color c = particle.startColor;
                c.a = intensity;
                particle.startColor = c;
            }
        }
    }

    void Start()
    {
        Intensity = 0.1f;
    }

    // Update is called once per frame
    void Update()
    {
        if (drivetrain != null)
        {
            // For example, rpm 3000 with maxPowerRPM 6000 gives 0.6; with throttle pressed it
            // becomes 1.5, which the setter clamps to 1.
            newIntensity = drivetrain.rpm / (float)drivetrain.maxPowerRPM * 1.2f;
            if (PlayerInput.Instance.Throttle != 0)
            {
                newIntensity *= 2.5f;
            }

            // Changes smaller than 0.05 are ignored, so the particle system is not rewritten every
            // frame for tiny rpm changes.
            if (Mathf.Abs(Intensity - newIntensity) > 0.05f)
            {
                Intensity = newIntensity;
            }
        }
    }
}
