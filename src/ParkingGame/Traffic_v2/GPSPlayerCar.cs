using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	using Gameplay;

	/// <summary>
	/// Added to the player's car by TrafficGPS; tells the GPS whether the car is inside a crossing,
	/// the area of connectionRange round the crossing's position.
	/// </summary>
	public class GPSPlayerCar : MonoBehaviour
	{
		private TrafficCrossing[] _crossings;
		private Transform _transform;

		private void Awake()
		{
			_transform = GetComponent<Transform>();
			FindCrossings();
			GameManager.Instance.VehicleLoaded += FindCrossings;
		}

		private void OnDestroy()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded -= FindCrossings;
			}
		}

		private void FindCrossings()
		{
			_crossings = FindObjectsOfType<TrafficCrossing>();
		}

		private void Update()
		{
			if (TrafficGPS.Instance == null)
				return;

			bool onCrossroad = false;
			for (int i = 0; i < _crossings.Length && !onCrossroad; i++)
			{
				if (_crossings[i] == null)
					continue;

				Vector3 local = _crossings[i].transform.InverseTransformPoint(_transform.position);
				onCrossroad = Mathf.Abs(local.x) <= _crossings[i].connectionRange.x / 2f &&
				              Mathf.Abs(local.z) <= _crossings[i].connectionRange.y / 2f;
			}
			TrafficGPS.Instance.isPlayerOnCrossroad = onCrossroad;
		}
	}
}
