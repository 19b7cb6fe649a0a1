/*
 * Keeps this object over the loaded vehicle on the horizontal plane, copying its x and z each
 * LateUpdate while holding its own height. Start hooks the game manager's vehicle-loaded and
 * restart events, waiting for the manager's InstanceInit if it does not exist yet, and OnDestroy
 * unhooks all three. A vehicle load snaps the object over the vehicle and enables following, and a
 * restart stops it.
 */
using UnityEngine;

/// <summary>
/// Determines the behavior of the follow camera
/// </summary>
public class MRCameraFollowAfterTarget : MonoBehaviour
{
    private bool canFollow;
    private Transform thisTransform;
    private Vector3 tmpPosition = Vector3.zero;

    /// <summary>
    /// The transform target position to follow
    /// </summary>
    public Transform target;


    #region MonoBehaviour methods

    private void Start()
    {
        thisTransform = transform;

        if (ParkingGame.Gameplay.GameManager.Instance == null)
        {
            ParkingGame.Gameplay.GameManager.InstanceInit += HandleInstanceInit;
        }
        else
        {
            HandleInstanceInit();
        }
    }

    private void OnDestroy()
    {
        ParkingGame.Gameplay.GameManager.InstanceInit -= HandleInstanceInit;

        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
            ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameRestart;
        }
    }
    
    private void LateUpdate()    {
        if (canFollow && target != null)
        {
            tmpPosition.x = target.position.x;
            tmpPosition.z = target.position.z;
            thisTransform.position = tmpPosition;
        }
    }

    #endregion

    #region Handlers

    private void HandleInstanceInit()
    {
        // Unsubscribing first keeps the handlers from being added twice if InstanceInit fires
        // again.
        ParkingGame.Gameplay.GameManager.InstanceInit -= HandleInstanceInit;
        ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
        ParkingGame.Gameplay.GameManager.Instance.GameRestart += HandleGameRestart;

    }

    private void HandleGameRestart()
    {
        canFollow = false;
    }

    private void HandleVehicleLoaded()
    {
        target = ParkingGame.Gameplay.GameManager.Instance.Vehicle.transform;
        if (target != null)
            tmpPosition = new Vector3(target.position.x, thisTransform.position.y, target.position.z);
        thisTransform.position = tmpPosition;
        canFollow = true;
    }

    #endregion
}
