/*
 * Preset outside camera spots; dragging the view switches to Free.
 */
namespace ParkingGame.Cameras
{
	public enum RelativeCameraPosition
	{
		Back,
		Front,
		Left,
		Right,
		Center,
		Bonnet,
		Free
	}
}
