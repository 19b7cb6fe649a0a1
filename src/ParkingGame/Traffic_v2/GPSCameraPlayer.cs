/*
 * Keeps the minimap render camera above the player's vehicle, following it in X/Z at a fixed
 * height and turning with its yaw. The target is assigned when GameManager raises VehicleLoaded,
 * and until then only the camera's enabled flag changes. Movement and rendering are both thinned
 * out to once every framesToUpdate frames.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	using Gameplay;

	//Behaviour for setting position over the follow target by X/Z world axis
	//Minimap render camera use this behaviour
	public class GPSCameraPlayer : MonoBehaviour
	{
		private Transform _transform;
		private Transform followTarget;
		private Vector3 _tmpRot;
		private Vector3 _tmpPos;
		private Camera _renderCamera;

		public float mapHeigth = 1050f;
		/// <summary>
		/// Must be at least 1; zero makes the modulo in Update throw DivideByZeroException.
		/// </summary>
		public int framesToUpdate = 3;
		private int _count;

		private void Awake()
		{
			_transform = GetComponent<Transform>();
			GameManager.Instance.VehicleLoaded += OnVehicleLoaded;
			_renderCamera = GetComponent<Camera>();
		}

		private void OnVehicleLoaded()
		{
			if (GameManager.Instance.Vehicle != null)
			{
				followTarget = GameManager.Instance.Vehicle.transform;
			}
		}

		private void Update()
		{
			// The enabled check uses the count before the increment and the move uses it after, so
			// with 3 the camera moves when _count goes 2→3 and renders on the next frame at 3.
			_renderCamera.enabled = _count % framesToUpdate == 0;
			_count++;
			if (followTarget == null)
				return;
			if (_count % framesToUpdate == 0)
			{
				// Only the yaw is copied, so the camera keeps its own X/Z tilt.
				_tmpRot = _transform.eulerAngles;
				_tmpRot.y = followTarget.eulerAngles.y;
				_transform.eulerAngles = _tmpRot;

				_tmpPos = followTarget.position;
				_tmpPos.y = mapHeigth;
				_transform.position = _tmpPos;
			}
		}
	}
}
