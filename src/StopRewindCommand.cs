/*
 * Ends a rewind with the configured stop method, then picks the outside camera by the vehicle's
 * driving direction.
 */
using UnityEngine;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;

public class StopRewindCommand : ButtonCommand
{
    public GameStateRecorder.StopRewindMethod stopMethod;
    public ToggleView toggleViewInstance;
    
    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        
        GameStateRecorder.Instance.StopRewind(stopMethod);
        // Zero or forward picks the back view, and below -0.05 picks the front view. Between -0.05
        // and 0 the camera is left unchanged.
        if (GameManager.Instance.Vehicle.DrivingDirection >= 0)
        {
            toggleViewInstance.ChangeCamera(ParkingGame.Cameras.CameraType.Outside,RelativeCameraPosition.Back);
        }
        else if (GameManager.Instance.Vehicle.DrivingDirection < -0.05)
        {
            toggleViewInstance.ChangeCamera(ParkingGame.Cameras.CameraType.Outside,RelativeCameraPosition.Front);
            
        }
    }
}
