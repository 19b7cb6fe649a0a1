namespace ParkingGame.Waypoints {
	/// <summary>
	/// The outline frame drawn around a parking place.
	/// </summary>
	public class FrameVisual : WaypointVisual {
	}
}
