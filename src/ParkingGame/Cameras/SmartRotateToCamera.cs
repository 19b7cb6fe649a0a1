/*
 * Keeps this object's rotation lagging behind the active camera, which is the cabin camera when
 * the camera type is Cabin and the car camera otherwise. The object stays still until its forward
 * direction is more than a threshold angle away from the camera's forward. It then eases toward
 * the camera's rotation each frame until they are nearly aligned. When the camera position changes
 * or a level loads, it snaps straight to the camera's rotation. The level-load handler is only
 * attached once the game manager signals that its instance exists.
 */
using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.Cameras
{
	public class SmartRotateToCamera : MonoBehaviour
	{

		float lastAngle;
		float currentAngle;
		float lastTime;

		bool isRotating;
		Vector3 forwardCam;
		Vector3 targetRotation;

		/// <summary>
		/// Angle in degrees between this object's forward and the camera's forward that starts a
		/// catch-up rotation.
		/// </summary>
		public float startRotationAngle = 20.0f;
		public float rotationDampening = 5;

		Vector3 CameraForward {
			get {
				if (CameraSettingsManager.Instance.CurrentCamType == CameraType.Cabin) {
					return CameraSettingsManager.Instance.CabCamera.transform.forward;
				}
				return CameraSettingsManager.Instance.CarCamera.transform.forward;
			}
		}

		Vector3 CameraEulerAngle {
			get {
				if (CameraSettingsManager.Instance.CurrentCamType == CameraType.Cabin) {
					var rot = CameraSettingsManager.Instance.CabCamera.transform.rotation;
					return rot.eulerAngles;
				}
				return CameraSettingsManager.Instance.CarCamera.transform.rotation.eulerAngles;
			}
		}

		void Awake ()
		{
			CameraSettingsManager.Instance.CameraPositionChanged += HandleCameraPositionChanged;
			GameManager.InstanceInit += HandleInstanceInit;
			lastTime = Time.realtimeSinceStartup;
		}

		void OnDestroy ()
		{
			if (CameraSettingsManager.Instance != null) {
				CameraSettingsManager.Instance.CameraPositionChanged -= HandleCameraPositionChanged;
			}
			GameManager.InstanceInit -= HandleInstanceInit;
			if (GameManager.Instance != null) {
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
			}
		}

		void Update ()
		{
			forwardCam = CameraForward;
			currentAngle = Vector3.Angle (transform.forward, forwardCam);
			if (!isRotating) {
				if (currentAngle > startRotationAngle) {
					isRotating = true;
				}
			} else {
				RotateCamera ();
			}
			lastAngle = currentAngle;
			lastTime = Time.realtimeSinceStartup;
		}

		void HandleInstanceInit ()
		{
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}

		void HandleLevelLoaded ()
		{
			transform.rotation = Quaternion.Euler (CameraEulerAngle);
		}

		void RotateCamera ()
		{
			targetRotation = CameraEulerAngle;
			// The lerp fraction is real seconds since the last frame times the dampening, e.g.
			// 0.02 × 5 = 0.1, a tenth of the way. Real time keeps it moving even at time scale
			// zero.
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (targetRotation), (Time.realtimeSinceStartup - lastTime) * rotationDampening);

			// Stops once the object is under 3 degrees off and the angle did not shrink by 3 or
			// more since the last frame.
			if (currentAngle < 3 && lastAngle - currentAngle < 3) {
				isRotating = false;
			}
		}

		void HandleCameraPositionChanged (RelativeCameraPosition arg1, CameraType arg2)
		{
			transform.rotation = Quaternion.Euler (CameraEulerAngle);
		}
	}
}
