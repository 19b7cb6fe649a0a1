using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;

namespace ParkingGame.Waypoints {
	/// <summary>
	/// A stop on a bus route. Reaching the active stop scores "on time" or "late" against the time set
	/// for it and plays the stop cutscene, which moves on to the next stop and, after it, sets the time
	/// for that one.
	/// </summary>
	public class BusStop : Waypoint {
		public Transform CamPos;
		public float busOutsideCameraYaw;
		public float busOutsideCameraDistance;
		public float busOutsideCameraPich;
		public float targetTime = 60f;

		public override void VisitWaypoint() {
			if (WaypointManager.Instance.ActiveWaypoint != this)
				return;

			if (GameManager.Instance.ElapsedTime <= ComfortPoints.Instance.NextBusStopTime)
				ComfortPoints.Instance.IncreasePoints(ComfortPoints.ComfortPointsType.Waypoint);
			else
				ComfortPoints.Instance.DecreasePoints(ComfortPoints.ComfortPointsType.Waypoint);

			ComfortPoints.Instance.StartBussStopCutscene();
		}

		public override void OnBecameActive() {
			ResetTargeTime();
		}

		public void ActivateNextBusStop() {
			base.VisitWaypoint();
		}

		public void ResetTargeTime() {
			ComfortPoints.Instance.NextBusStopTime = GameManager.Instance.ElapsedTime + targetTime;
		}
	}
}
