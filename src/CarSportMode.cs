/*
 * Switches a car between a normal and a sport setup by scaling values on its drivetrain,
 * controller, sound controller and both axles, then having CarDynamics re-apply wheel and brake
 * settings. ChangeMode is a toggle: entering multiplies each value by its factor, and leaving
 * multiplies by the reciprocal. The car only returns to its earlier values if nothing else changed
 * them in between.
 */
using UnityEngine;

public class CarSportMode : MonoBehaviour
{
    /// <summary>
    /// Sets which way the next ChangeMode call scales; it is flipped only after a complete toggle.
    /// </summary>
    public bool sportMode;
    CarController _controller;
    Drivetrain _drivetrain;
    SoundController _soundController;
    Axles _axles;
    CarDynamics _carDynamics;

    /// <summary>
    /// Each factor multiplies the matching setting rather than replacing it, so 1 leaves it
    /// unchanged, and shiftTime 0.5 turns a 0.4 s shift into 0.2 s. Every factor must be non-zero,
    /// because leaving sport mode multiplies by its reciprocal.
    /// </summary>
    [Space(20)]
    [Header("Multiplers (no overrides)")]
    [Space(5)]
    public float maxPower = 2f;
    public float maxTorque = 2f;
    public float shiftTime = 0.5f;
    public float finalDriveRatio = 0.8f;

    [Space(10)]
    public float steerReleaseTime = .5f;
    public float steerTime = .5f;
    public float veloSteerReleaseTime = .5f;
    public float veloSteerTime = 0.5f;

    [Space(10)]
    public float engineThrottlePitchFactor = 1.5f;

    [Space(10)]
    public float forwardGripFactor = 1f;
    public float sidewaysGripFactor = 1f;
    public float brakeFrictionTorque = 1f;
    public float suspensionRate = 1f;
    public float bumpRate = 1f;
    public float reboundRate = 1f;

    void Awake()
    {
        sportMode = false; // if in scene file sets to true would break everything

        _controller = GetComponent<CarController>();
        _drivetrain = GetComponent<Drivetrain>();
        _soundController = GetComponent<SoundController>();
        _axles = GetComponent<Axles>();
        _carDynamics = GetComponent<CarDynamics>();
    }

    public void ChangeMode()
    {
        // If any component is absent nothing is scaled and the mode is not flipped, so the values
        // stay consistent with sportMode.
        if (!_controller || !_drivetrain || !_soundController || !_axles || !_carDynamics)
        {
            Debug.LogWarning("Missing some car component");
            return;
        }

        // Example: maxPower 200 with factor 2 becomes 400 on entering and 400 × 1/2 = 200 on
        // leaving.
        _drivetrain.maxPower *= sportMode ? 1 / maxPower : maxPower;
        _drivetrain.maxTorque *= sportMode ? 1 / maxTorque : maxTorque;
        _drivetrain.shiftTime *= sportMode ? 1 / shiftTime : shiftTime;
        _drivetrain.finalDriveRatio *= sportMode ? 1 / finalDriveRatio : finalDriveRatio;

        _controller.steerReleaseTime *= sportMode ? 1 / steerReleaseTime : steerReleaseTime;
        _controller.steerTime *= sportMode ? 1 / steerTime : steerTime;
        _controller.veloSteerReleaseTime *= sportMode ? 1 / veloSteerReleaseTime : veloSteerReleaseTime;
        _controller.veloSteerTime *= sportMode ? 1 / veloSteerTime : veloSteerTime;

        _soundController.engineThrottlePitchFactor *= sportMode ? 1 / engineThrottlePitchFactor : engineThrottlePitchFactor;

        // Front and rear axles share the same six factors.
        _axles.frontAxle.forwardGripFactor *= sportMode ? 1 / forwardGripFactor : forwardGripFactor;
        _axles.frontAxle.sidewaysGripFactor *= sportMode ? 1 / sidewaysGripFactor : sidewaysGripFactor;
        _axles.frontAxle.brakeFrictionTorque *= sportMode ? 1 / brakeFrictionTorque : brakeFrictionTorque;
        _axles.frontAxle.suspensionRate *= sportMode ? 1 / suspensionRate : suspensionRate;
        _axles.frontAxle.bumpRate *= sportMode ? 1 / bumpRate : bumpRate;
        _axles.frontAxle.reboundRate *= sportMode ? 1 / reboundRate : reboundRate;

        _axles.rearAxle.forwardGripFactor *= sportMode ? 1 / forwardGripFactor : forwardGripFactor;
        _axles.rearAxle.sidewaysGripFactor *= sportMode ? 1 / sidewaysGripFactor : sidewaysGripFactor;
        _axles.rearAxle.brakeFrictionTorque *= sportMode ? 1 / brakeFrictionTorque : brakeFrictionTorque;
        _axles.rearAxle.suspensionRate *= sportMode ? 1 / suspensionRate : suspensionRate;
        _axles.rearAxle.bumpRate *= sportMode ? 1 / bumpRate : bumpRate;
        _axles.rearAxle.reboundRate *= sportMode ? 1 / reboundRate : reboundRate;

        // Called after every field has been scaled, so both see the complete new set.
        _carDynamics.SetWheelsParams();
        _carDynamics.SetBrakes();
        // Flipped last because every ternary above must read the mode being left.
        sportMode = !sportMode;
   }
}
