using ParkingGame.Traffic_v2;
using UnityEngine;

namespace GameStateRecording
{
	/// <summary>
	/// A traffic car at one moment: where it is, and where it stands on its route.
	/// </summary>
	public class NewTrafficCarState : IObjectState
	{
		public bool active;
		public bool initialized;
		public bool crashed;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 velocity;

		public TrafficPointData[] route;
		public TrafficPointData routePoint;
		public int groupOnPath;
		public int crossroadDirection;
		public int lastDecisionIndex;
		public ParkingGame.Traffic_v2.Direction turnDirection;
		public bool braking;
		public TrafficCrossing crossing;
		public bool onCrossroad;
		public bool waitingOnCrossroad;
	}
}
