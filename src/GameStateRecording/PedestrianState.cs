using ParkingGame.Traffic_v2;
using UnityEngine;

namespace GameStateRecording
{
	/// <summary>
	/// A pedestrian at one moment: where it is and where it walks.
	/// </summary>
	public class PedestrianState : IObjectState
	{
		public bool active;
		public bool crashed;
		public Vector3 position;
		public Quaternion rotation;
		public TrafficLineGroup group;
		public int targetPointId;
		public bool backward;
	}
}
