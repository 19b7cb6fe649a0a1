/*
 * Feeds a CarController from the PlayerInput singleton and turns its gear-up and gear-down actions
 * into a gear request. The handler subscribed in Start sets inputTargetGear. GetInput reads it on
 * each call and passes it on as the target gear until the drivetrain reaches forward, then hands
 * gear choice back to the drivetrain. Setting canDrive to false holds the handbrake on and resets
 * the gear request on any action.
 */
using UnityEngine;

public class TouchScreenCarController : CarController
{
    /// <summary>
    /// 0 requests reverse and 2 requests forward; 3, being above forward, means keep whatever gear
    /// the drivetrain holds.
    /// </summary>
    public int inputTargetGear;
    public readonly int targetReverseValue = 0;
    public readonly int targetAutomaticValue = 3;
    public readonly int targetForwardValue = 2;

    public bool canDrive = true;

    protected override void Start()
    {
        base.Start();
        if (PlayerInput.Instance != null)
        {
            PlayerInput.Instance.ActionInputRegistered += HandlePlayerInputInstanceActionInputRegistered;

        }
        inputTargetGear = drivetrain.gear;
    }

    protected void OnDestroy()
    {
        if (PlayerInput.Instance != null)
        {
            PlayerInput.Instance.ActionInputRegistered -= HandlePlayerInputInstanceActionInputRegistered;
        }
    }

    protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
    {
        if (PlayerInput.Instance != null)
        {
            // Scaling by timeScale makes the throttle zero while time is stopped at 0.
            throttleInput = PlayerInput.Instance.Throttle * Time.timeScale;
            brakeInput = PlayerInput.Instance.Brakes;
            steerInput = PlayerInput.Instance.Steer;
            if (canDrive)
            {
                handbrakeInput = PlayerInput.Instance.HandBrake;
            }
            else
            {
                handbrakeInput = 1;
            }
            startEngineInput = PlayerInput.Instance.Engine;
        }
        else
        {
            throttleInput = 0;
            brakeInput = 0;
            steerInput = 0;
            startEngineInput = false;
            handbrakeInput = 0;
        }

        clutchInput = 0;

        // Example: GearUp sets 2, and targetGear stays 2 until the drivetrain sits in gear 2 and
        // is not shifting. The request then becomes 3, and later calls pass drivetrain.gear back
        // unchanged.
        if (inputTargetGear > targetForwardValue || drivetrain.autoReverse)
        {
            targetGear = drivetrain.gear;
        }
        else
        {

            targetGear = inputTargetGear;
            if (drivetrain.gear == targetForwardValue && inputTargetGear == targetForwardValue && !drivetrain.changingGear)
            {
                inputTargetGear = targetAutomaticValue;
            }
        }
    }

    void HandlePlayerInputInstanceActionInputRegistered(PlayerInput.InputActions obj, object[] param)
    {
        if (canDrive)
        {
            switch (obj)
            {
                case PlayerInput.InputActions.GearUp:
                    if (inputTargetGear != targetForwardValue)
                    {
                        inputTargetGear = targetForwardValue;
                    }
                    break;
                case PlayerInput.InputActions.GearDown:
                    if (inputTargetGear != targetReverseValue)
                    {
                        inputTargetGear = targetReverseValue;
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Any action while driving is disabled sets the request to 1.
            inputTargetGear = 1;
        }
    }
}
