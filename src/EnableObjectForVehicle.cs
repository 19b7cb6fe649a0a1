/*
 * Sets the object active in Awake from the level's vehicle type, with disableForSelected inverting
 * the result.
 */
using UnityEngine;
using Settings;

public class EnableObjectForVehicle : MonoBehaviour
{
    public VehicleType[] vehicles;
    public bool disableForSelected;
	// Use this for initialization
	void Awake ()
	{
        bool active = CheckVehicle();
        gameObject.SetActive(active);
	}

    /// <summary>
    /// With disableForSelected false and the vehicle listed, this returns true. An unlisted
    /// vehicle, or an empty array, returns false.
    /// </summary>
    private bool CheckVehicle()
    {
        foreach (VehicleType vehicleType in vehicles)
        {
            if (GameSettings.Instance.levelSettings.VehicleType == vehicleType)
                return !disableForSelected;
        }

        return disableForSelected;
    }
}
