using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// Keeps the car camera on this object in front of obstacles: when something on obstacleLayers
	/// lies between the camera's target and the camera, the camera is moved up to it. Runs after
	/// the CarCameras placement of the same frame, so it must come after CarCameras on the object.
	/// </summary>
	public class ObstaclesCheck : MonoBehaviour
	{
		public LayerMask obstacleLayers;
		public float distanceFromObstacle = 0.3f;

		private CarCameras carCamera;

		void Awake()
		{
			carCamera = GetComponent<CarCameras>();
		}

		void LateUpdate()
		{
			if (carCamera.target == null)
			{
				return;
			}
			Vector3 targetPosition = carCamera.target.position;
			Vector3 toCamera = transform.position - targetPosition;
			RaycastHit hit;
			if (Physics.Raycast(targetPosition, toCamera.normalized, out hit, toCamera.magnitude, obstacleLayers))
			{
				transform.position = targetPosition + toCamera.normalized * Mathf.Max(hit.distance - distanceFromObstacle, 0f);
			}
		}
	}
}
