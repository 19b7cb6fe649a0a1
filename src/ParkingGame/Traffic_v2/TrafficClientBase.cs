/*
 * Shared state for traffic cars: turn direction, braking and crossroad flags, and the cached
 * transform and start position that Awake sets.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	//Base client
	//Implementation for all traffic car mode
	public class TrafficClientBase : MonoBehaviour
	{
		/// <summary>
		/// Serialized backing field for CarTurnDirection.
		/// </summary>
		public Direction dir;
		public float frontStopOffset = 7f;

		public bool Braking { get; set; }

		public Transform CarTransform { get; protected set; }
		/// <summary>
		/// Set once in Awake from the transform; nothing here refreshes it afterwards.
		/// </summary>
		public Vector3 CarPosition { get; set; }

		public Direction CarTurnDirection
		{
			get { return dir; }
			set { dir = value; }
		}

		public bool WaitingOnCrossroad { get; set; }
		public bool OnCrossroad { get; set; }

		/// <summary>
		/// Subclasses that override this must call it, or CarTransform stays null.
		/// </summary>
		protected virtual void Awake()
		{
			CarTransform = GetComponent<Transform>();
			CarPosition = CarTransform.position;
		}
	}
}
