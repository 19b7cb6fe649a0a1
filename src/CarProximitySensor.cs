using ParkingGame.Cameras;
using UnityEngine;

/// <summary>
/// A point on the vehicle (back, front, sides, centre, bonnet) that the cameras aim at.
/// </summary>
public class CarProximitySensor : MonoBehaviour
{
    public RelativeCameraPosition relativePosition;
}
