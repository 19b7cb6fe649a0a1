using UnityEngine;

/// <summary>
/// The helicopter flown by the player's pads: throttle, cyclic and tail rotor come from PlayerInput.
/// </summary>
public class TouchScreenHeliController : HeliController
{
    protected override void GetInput(out float throttle, out float cyclicUpDown, out float cyclicLeftRight, out float tailRotor)
    {
        throttle = PlayerInput.Instance.Throttle;
        cyclicUpDown = PlayerInput.Instance.CyclicUpDown;
        cyclicLeftRight = PlayerInput.Instance.CyclicLeftRight;
        tailRotor = PlayerInput.Instance.TailRotor;
    }
}
