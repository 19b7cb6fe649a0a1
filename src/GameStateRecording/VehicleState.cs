using UnityEngine;

namespace GameStateRecording
{
	/// <summary>
	/// The player's vehicle at one moment: where it is and how it moves.
	/// </summary>
	public class VehicleState : IObjectState
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 velocity;
		public Vector3 angularVelocity;
	}
}
