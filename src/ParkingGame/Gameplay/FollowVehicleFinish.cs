using ParkingGame.Waypoints;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Follow levels: from the start the player keeps the followed vehicle (the level's ghost unless
	/// one is set) at about idealDistance, which FollowIndicator's bar shows. Out of that bracket its
	/// distance timer runs, and when it runs out the level fails. Following it through the whole
	/// course wins.
	/// </summary>
	public class FollowVehicleFinish : GameFinishMonitor
	{
		public Transform followedVehicle;
		public float idealDistance = 20f;
		public float distanceTime = 5f;

		private void Start()
		{
			// A level's finish follows the ghost of its recorded run unless it names a vehicle.
			if (followedVehicle == null)
			{
				followedVehicle = CyroRex.GhostManager.Instance.ghost;
			}
			GameManager.Instance.GameStarted += HandleGameStarted;
			FollowIndicator.Instance.WarningDistanceChanged += HandleWarningDistanceChanged;
			FollowIndicator.Instance.DistanceTimePassed += HandleDistanceTimePassed;
		}

		protected override void OnDestroy()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.GameStarted -= HandleGameStarted;
			}

			if (FollowIndicator.Instance != null)
			{
				FollowIndicator.Instance.WarningDistanceChanged -= HandleWarningDistanceChanged;
				FollowIndicator.Instance.DistanceTimePassed -= HandleDistanceTimePassed;
			}
		}

		/// <summary>
		/// The bar reads 0.5 at idealDistance, less when farther and more when closer.
		/// </summary>
		protected override void Update()
		{
			if (FollowIndicator.Instance.IsEnabled && followedVehicle != null)
			{
				float distance = Vector3.Distance(followedVehicle.position, GameManager.Instance.Vehicle.transform.position);
				FollowIndicator.Instance.Progress = Mathf.Clamp01(1f - distance / (2f * idealDistance));
			}

			base.Update();
		}

		private void HandleGameStarted()
		{
			FollowIndicator.Instance.ShowIndicator();
		}

		private void HandleWarningDistanceChanged(FollowIndicator.DistanceBracket bracket)
		{
			if (bracket == FollowIndicator.DistanceBracket.JustRight)
			{
				FollowIndicator.Instance.HideDistanceTimer();
			}
			else
			{
				FollowIndicator.Instance.ShowDistanceTimer(distanceTime);
			}
		}

		private void HandleDistanceTimePassed()
		{
			GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
		}

		protected override bool CanEndGame()
		{
			return WaypointManager.Instance != null && WaypointManager.Instance.VisitedAll;
		}
	}
}
