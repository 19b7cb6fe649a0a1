using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// The camera in the vehicle's cabin. It registers itself as the cabin camera when it wakes, so
	/// the cabin view uses the camera of the vehicle just loaded; angleY turns the view sideways
	/// (90 looks to the right).
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class CabinCamera : MonoBehaviour
	{
		public float angleY;

		private Quaternion startRotation;

		void Awake()
		{
			startRotation = transform.localRotation;
			CameraSettingsManager.Instance.RegisterCabinCam(GetComponent<Camera>());
		}

		void LateUpdate()
		{
			transform.localRotation = startRotation * Quaternion.Euler(0f, angleY, 0f);
		}
	}
}
