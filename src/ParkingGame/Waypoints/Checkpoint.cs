using System;
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Waypoints {
	/// <summary>
	/// A waypoint to park in (tagged "Checkpoint"): driving in starts the parking, and it counts as
	/// visited once the vehicle, while it is the active waypoint, stands still in it precisely enough.
	/// </summary>
	public class Checkpoint : Waypoint, IParkingPoint {
		public float requiredPrecision = 0.8f;
		public float stopVelocity = 0.2f;

		private int collidersInZone;

		public event Action<Checkpoint> ParkingStarted;

		public bool IsInFinishZone {
			get { return collidersInZone > 0; }
		}

		public float ParkingPrecision {
			get { return PreciseParkingFinish.CalculatePrecision((BoxCollider)GetComponent<Collider>(), GameManager.Instance.Vehicle); }
		}

		public float RequiredPrecision {
			get { return requiredPrecision; }
		}

		public override void OnTriggerEnter(Collider collider) {
			if (collider.gameObject.layer == vehicleLayer && ++collidersInZone == 1 && ParkingStarted != null)
				ParkingStarted(this);
		}

		private void OnTriggerExit(Collider collider) {
			if (collider.gameObject.layer == vehicleLayer)
				collidersInZone--;
		}

		private void Update() {
			if (IsInFinishZone && WaypointManager.Instance.ActiveWaypoint == this && !GameManager.Instance.IsPaused
				&& GameManager.Instance.Vehicle.Velocity < stopVelocity && ParkingPrecision >= requiredPrecision)
				VisitWaypoint();
		}

		/// <summary>
		/// A reset comes with a new vehicle, which starts outside.
		/// </summary>
		public override void ResetObjectState() {
			base.ResetObjectState();

			collidersInZone = 0;
		}
	}
}
