/*
 * Shows its GameObject only while the cabin camera is active, the current vehicle uses mirrors and
 * forceMirrorOff is not set. Awake subscribes to the camera-position and vehicle-loaded events,
 * and OnDestroy removes both. Deactivating the object does not destroy it, so the handlers keep
 * running while it is hidden and can show it again.
 */
using UnityEngine;

/// <summary>
/// Enable in cab view.
/// </summary>
public class EnableInCabView : MonoBehaviour
{
    private bool mirrorOff;
    public bool forceMirrorOff
    {
        private get
        {
            return mirrorOff;
        }
        set
        {
            if (mirrorOff != value)
            {
                mirrorOff = value;
                // Clearing the flag re-evaluates visibility at once, while setting it hides the
                // object only at the next vehicle load.
                if (!value)
                {
                    HandleVehicleLoaded();
                }
            }
        }
    }

    private void Awake()
    {
        ParkingGame.Cameras.CameraSettingsManager.Instance.CameraPositionChanged += HandleCameraSettingsManagerInstanceCameraPositionChanged;
        ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
    }

    private void OnDestroy()
    {
        if(ParkingGame.Cameras.CameraSettingsManager.Instance != null)
        {
            ParkingGame.Cameras.CameraSettingsManager.Instance.CameraPositionChanged -= HandleCameraSettingsManagerInstanceCameraPositionChanged;
        }

        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;

        }
    }

    void HandleVehicleLoaded()
    {
        if (!mirrorOff && ParkingGame.VehicleSettings.VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.UseMirrors)
        {
            // No camera type arrives with this event, so the current one is read from the settings
            // manager.
            SetState(ParkingGame.Cameras.CameraSettingsManager.Instance.CurrentCamType == ParkingGame.Cameras.CameraType.Cabin);
        }
        else
        {
            SetState(false);
        }
    }

    void HandleCameraSettingsManagerInstanceCameraPositionChanged(ParkingGame.Cameras.RelativeCameraPosition arg1, ParkingGame.Cameras.CameraType arg2)
    {
        // With mirrors unused or forced off, a camera change leaves the current state untouched.
        if (!mirrorOff && ParkingGame.VehicleSettings.VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.UseMirrors)
        {
            SetState(arg2 == ParkingGame.Cameras.CameraType.Cabin);
        }
    }

    void SetState(bool type)
    {
        gameObject.SetActive(type);
    }
}
