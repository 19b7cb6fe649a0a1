using System;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Waypoints {
	/// <summary>
	/// Keeps the level's waypoints in index order and the player's way along them: only the active
	/// waypoint can be visited, then the next one becomes active. A level without waypoints counts as
	/// visited all.
	/// </summary>
	public class WaypointManager : MonoBehaviour {
		private static WaypointManager instance;

		public static WaypointManager Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType(typeof(WaypointManager)) as WaypointManager;
				}
				return instance;
			}
		}

		private List<Waypoint> waypoints = new List<Waypoint>();

		public List<Waypoint> Waypoints {
			get { return waypoints; }
		}

		public int Count {
			get { return waypoints.Count; }
		}

		public int ActiveWaypointIndex { get; private set; }

		public bool VisitedAll {
			get { return ActiveWaypointIndex >= waypoints.Count; }
		}

		public Waypoint ActiveWaypoint {
			get { return VisitedAll ? null : waypoints[ActiveWaypointIndex]; }
		}

		/// <summary>
		/// Raised for each waypoint visited in order, with whether it was the last one.
		/// </summary>
		public event Action<Waypoint, bool> WaypointVisited;

		private void Awake() {
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}

		private void OnDestroy() {
			if (GameManager.Instance != null)
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
		}

		public void RegisterClient(Waypoint waypoint) {
			if (!waypoints.Contains(waypoint)) {
				waypoints.Add(waypoint);
				waypoints.Sort((a, b) => a.Index.CompareTo(b.Index));
				waypoint.WaypointVisited += HandleWaypointVisited;
			}
		}

		public void RemoveClient(Waypoint waypoint) {
			waypoints.Remove(waypoint);
		}

		private void HandleLevelLoaded() {
			ActiveWaypointIndex = 0;
			ShowActiveWaypoint();
		}

		private void HandleWaypointVisited(Waypoint waypoint) {
			// Out of order visits are ignored.
			if (waypoint != ActiveWaypoint)
				return;

			waypoint.IsVisited = true;
			waypoint.SetActive(0f);
			ActiveWaypointIndex++;
			ShowActiveWaypoint();

			if (WaypointVisited != null)
				WaypointVisited(waypoint, VisitedAll);
		}

		private void ShowActiveWaypoint() {
			if (ActiveWaypoint != null) {
				ActiveWaypoint.SetActive(1f);
				ActiveWaypoint.OnBecameActive();
			}
		}
	}
}
