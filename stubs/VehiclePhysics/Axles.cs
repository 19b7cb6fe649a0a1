// Stand-in for the UnityCar asset's Axles: the front (steering) and rear (driven, handbraked) axle.
using UnityEngine;

public class Axles : MonoBehaviour
{
    public Axle frontAxle = new Axle { maxSteeringAngle = 33f };
    public Axle rearAxle = new Axle { powered = true, handbrakeFrictionTorque = 1000f };
}
