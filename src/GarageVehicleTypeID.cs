using UnityEngine;

/// <summary>
/// Names the vehicle a garage card or image belongs to.
/// </summary>
public class GarageVehicleTypeID : MonoBehaviour
{
    public VehicleType vehicleType = (VehicleType)(-1);
}
