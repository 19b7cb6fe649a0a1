/*
 * A GPS marker that always follows the player's vehicle, picking it up both when it loads and
 * whenever the marker is enabled.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	using Gameplay;

	//Behaviour specific for handling followTarget = player
	public class GPSMarkerPlayer : GPSMarker
	{
		protected override void Awake()
		{
			// Keeps the base initialization that caches the RectTransform, Transform and Renderer.
			base.Awake();
			GameManager.Instance.VehicleLoaded += OnVehicleLoaded;
		}

		private void OnVehicleLoaded()
		{
			if (GameManager.Instance.Vehicle != null)
			{
				followTarget = GameManager.Instance.Vehicle.transform;
			}
		}

		/// <summary>
		/// Covers a marker enabled after VehicleLoaded has already fired, which the event handler
		/// alone would miss.
		/// </summary>
		private void OnEnable()
		{
			if (GameManager.Instance.Vehicle != null)
			{
				followTarget = GameManager.Instance.Vehicle.transform;
			}
		}
	}
}
