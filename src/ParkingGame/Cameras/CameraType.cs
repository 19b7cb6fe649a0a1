/*
 * Outside orbit camera or cabin view; only Outside takes a RelativeCameraPosition.
 */
namespace ParkingGame.Cameras
{
	public enum CameraType
	{
		Outside,
		Cabin
	}
}
