using System;
using UnityEngine;

namespace ParkingGame
{
	/// <summary>
	/// A saved local transform: position, rotation as Euler angles, and scale (one by default).
	/// </summary>
	[Serializable]
	public class TransformValue
	{
		public TransformValue()
		{
			Scale = Vector3.one;
		}

		public TransformValue(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Position = position;
			Rotation = rotation.eulerAngles;
			Scale = scale;
		}

		public Vector3 Position { get; set; }
		public Vector3 Rotation { get; set; }
		public Vector3 Scale { get; set; }
	}
}
