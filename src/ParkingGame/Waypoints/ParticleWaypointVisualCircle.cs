using UnityEngine;

namespace ParkingGame.Waypoints {
	/// <summary>
	/// The ring look: a circle of particle systems, which Waypoint sizes to the zone.
	/// </summary>
	public class ParticleWaypointVisualCircle : WaypointVisual {
		public ParticleSystem[] particles;
	}
}
