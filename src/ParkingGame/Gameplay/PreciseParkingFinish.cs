using ParkingGame.Waypoints;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Ends the level once the course is done and the vehicle stands still in its parking place (the
	/// "TruckPlacement" trigger) precisely enough, each trailer in its own place.
	/// </summary>
	public class PreciseParkingFinish : GameFinishMonitor, IParkingPoint
	{
		public float requiredPrecision = 0.8f;
		public float stopVelocity = 0.2f;

		private BoxCollider cabZone;
		private int trailersInZone;

		public bool IsInFinishZone
		{
			get
			{
				int trailerCount = GameManager.Instance.Trailers == null ? 0 : GameManager.Instance.Trailers.Length;
				// While a restart replaces the vehicle there is none to be in the place.
				return cabZone != null && GameManager.Instance.Vehicle != null && trailersInZone == trailerCount;
			}
		}

		public float ParkingPrecision
		{
			get { return cabZone == null ? 0f : CalculatePrecision(cabZone, GameManager.Instance.Vehicle); }
		}

		public float RequiredPrecision
		{
			get { return requiredPrecision; }
		}

		private void Awake()
		{
			GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
		}

		protected override void OnDestroy()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
			}
		}

		/// <summary>
		/// Every load brings a new vehicle, which starts outside the place.
		/// </summary>
		private void HandleVehicleLoaded()
		{
			cabZone = null;
			trailersInZone = 0;

			GameManager.Instance.Vehicle.EndGameTriggerEntered += HandleCabEntered;
			GameManager.Instance.Vehicle.EndGameTriggerExited += HandleCabExited;

			if (GameManager.Instance.Trailers != null)
			{
				foreach (Trailer trailer in GameManager.Instance.Trailers)
				{
					trailer.EndGameTriggerEntered += HandleTrailerEntered;
					trailer.EndGameTriggerExited += HandleTrailerExited;
				}
			}
		}

		private void HandleCabEntered(Transform zone)
		{
			cabZone = zone.GetComponent<BoxCollider>();
		}

		/// <summary>
		/// The vehicle reports a checkpoint exit here too, so only the place it entered counts.
		/// </summary>
		private void HandleCabExited(Transform zone)
		{
			if (cabZone != null && zone == cabZone.transform)
			{
				cabZone = null;
			}
		}

		private void HandleTrailerEntered(Transform zone, int index)
		{
			trailersInZone++;
		}

		private void HandleTrailerExited(Transform zone, int index)
		{
			trailersInZone--;
		}

		protected override bool CanEndGame()
		{
			return IsInFinishZone && GameManager.Instance.Vehicle.Velocity < stopVelocity && ParkingPrecision >= requiredPrecision
				&& (WaypointManager.Instance == null || WaypointManager.Instance.VisitedAll);
		}

		/// <summary>
		/// 1 with the vehicle's centre on the zone's centre, facing the zone's forward. The place part
		/// falls to 0 at an offset of the zone's whole width or length, the facing part with the
		/// cosine of the angle between them; the lower of the two counts.
		/// </summary>
		public static float CalculatePrecision(BoxCollider zone, Vehicle vehicle)
		{
			Vector3 offset = zone.transform.InverseTransformPoint(Util.CalculateObjectBounds(vehicle.gameObject).center) - zone.center;
			float place = 1f - Mathf.Max(Mathf.Abs(offset.x) / zone.size.x, Mathf.Abs(offset.z) / zone.size.z);
			float facing = Vector3.Dot(zone.transform.forward, vehicle.transform.forward);

			return Mathf.Clamp01(Mathf.Min(place, facing));
		}
	}
}
