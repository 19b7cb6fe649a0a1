namespace ParkingGame.Waypoints {
	/// <summary>
	/// The look of a waypoint; the value indexes Waypoint.waypointVisualPathTab, so keep the order.
	/// </summary>
	public enum WaypointVisualType {
		Default,
		Ring,
		Letterbox,
		Column
	}
}
