/*
 * Switch button command data: a camera type and a relative camera position.
 */
namespace ParkingGame.Cameras
{
    public class CameraPositionCommand : SwitchButtonCommand
    {
        // Параметры камеры
        public CameraType					cameraType;
        public RelativeCameraPosition		cameraPosition;
    }
}
