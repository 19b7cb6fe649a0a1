using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// One arrow of the GPS path: where it stands, and the point of the path it belongs to.
	/// </summary>
	public struct GPSArrowData
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 childRotation;
		public ArrowState state;
		public int pointId;
		public int groupId;
		// Fraction of the section from pointId to the next point.
		public float time;
		// Distance from the start of that section.
		public float distance;
	}
}
