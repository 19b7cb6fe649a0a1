using UnityEngine;

/// <summary>
/// A road vehicle, with its wiper animators (both optional).
/// </summary>
public class Car : Vehicle
{
    public Animator insideWipers;
    public Animator outsideWipers;
}
