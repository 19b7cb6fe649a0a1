using UnityEngine;

namespace ParkingGame.Waypoints {
	/// <summary>
	/// Marks the field that holds a waypoint's place in the course, for the level editor.
	/// </summary>
	public class WaypointIndexAttribute : PropertyAttribute {
	}
}
