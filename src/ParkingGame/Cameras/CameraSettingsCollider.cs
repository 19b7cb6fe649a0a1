/*
 * Temporarily overrides the car camera's limits while a vehicle or the camera is inside this
 * trigger volume, then puts the previous values back. The first qualifying entry saves the current
 * distance, pitch and their limits from CameraSettingsManager, applies this element's pitch range
 * and maximum distance, and blocks top view. Leaving restores the saved values once neither the
 * vehicle nor the camera is inside. Camera entries and exits are rechecked after a short coroutine
 * delay, while vehicle entries and exits act at once. Game finish, restart and level load reset
 * this state.
 */
using System.Collections;
using UnityEngine;
using ParkingGame.Levels;
using ParkingGame.Gameplay;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// Zone whose limits are read from and written to the level element parameters.
	/// </summary>
	public class CameraSettingsCollider : NestedLevelElement
	{
		/// <summary>
		/// Only round-tripped through elementParameters here; the camera code below does not read
		/// it.
		/// </summary>
		public float heightMax = 0;
		public float pitchAngleMin;
		public float pitchAngleMax;
		public float distanceMax = 0;
		private float heightTemp;
		private float heightTempMax;
		private float pitchAngleTemp;
		private float pitchAngleTempMin;
		private float pitchAngleTempMax;
		private float distanceTemp;
		private float distanceTempMin;
		private float distanceTempMax;
		/// <summary>
		/// True from SaveSettings until RestoreToSavedSettings; it prevents a second save from
		/// overwriting the stored original values.
		/// </summary>
		private bool isSaved;
		private Collider currentCarTrigger;
		private Collider currentCameraTrigger;
		/// <summary>
		/// Counts vehicle colliders currently inside, since one vehicle can have several; the
		/// vehicle counts as gone only when this returns to zero.
		/// </summary>
		private int carCounter;
		private RelativeCameraPosition cameraEntrancePosition;
		private int vehicleLayer;
		private int cameraLayer;
		protected override void Awake()
		{
			base.Awake();
			// Layers are looked up once here so each trigger callback compares integers.
			cameraLayer = LayerMask.NameToLayer("Camera");
			vehicleLayer = LayerMask.NameToLayer("Vehicle");
			// GameManager may not exist yet, so the subscription is deferred to its InstanceInit
			// event.
			if (GameManager.Instance == null)
			{
				GameManager.InstanceInit += HandleInstanceInit;
			}
			else
			{
				HandleInstanceInit();
			}
		}

		protected override void OnDestroy()
		{
			GameManager.InstanceInit -= HandleInstanceInit;
			if (GameManager.Instance != null)
			{
				GameManager.Instance.GameFinished -= HandleGameFinished;
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
				GameManager.Instance.GameRestart -= HandleGameFinished;
			}
			base.OnDestroy();
		}

		private void HandleInstanceInit()
		{
			// Unsubscribes itself so a later InstanceInit cannot add the game event handlers
			// twice.
			GameManager.InstanceInit -= HandleInstanceInit;
			GameManager.Instance.GameFinished += HandleGameFinished;
			GameManager.Instance.GameRestart += HandleGameFinished;
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}
		private void HandleGameFinished()
		{
			// Cancels pending delayed checks so none of them saves or restores after the game has
			// ended.
			StopAllCoroutines();
			if (isSaved)
			{
				RestoreToSavedSettings();
			}
		}
		private void HandleLevelLoaded()
		{
			// A new level starts with no vehicle inside, whatever exit events were missed.
			carCounter = 0;
		}

		void OnTriggerEnter(Collider other)
		{
			bool isCamera = other.gameObject.layer == cameraLayer;
			bool isCar = other.gameObject.layer == vehicleLayer;
			if (isCar)
			{
				currentCarTrigger = other;
				carCounter++;
			}
			else if (isCamera)
			{
				currentCameraTrigger = other;
			}
			else
			{
				return;
			}
			// A vehicle saves at once. A camera entry, or a vehicle entering while settings are
			// already saved, goes through waitEntrance, which saves only if the camera is still
			// inside after 0.5 s.
			if (isCar && !isSaved)
			{
				SaveSettings();
			}
			else
			{
				StartCoroutine(waitEntrance());
			}
		}

		IEnumerator waitEntrance()
		{
			yield return new WaitForSeconds(0.5f);
			//check if not left camera trigger
			if (currentCameraTrigger != null && !isSaved)
			{
				SaveSettings();
			}
		}
		IEnumerator waitExit()
		{
			yield return new WaitForSeconds(0.5f);
			if (currentCarTrigger == null && currentCameraTrigger == null && isSaved)
			{
				RestoreToSavedSettings();
			}
		}
		IEnumerator delay()
		{
			yield return new WaitForSeconds(0.3f);
			//check if not left camera trigger
			if (currentCameraTrigger != null && !isSaved)
			{
				SaveSettings();
			}
		}
		IEnumerator delayExit()
		{
			yield return new WaitForSeconds(0.3f);
			if (currentCarTrigger == null && currentCameraTrigger == null && isSaved)
			{
				RestoreToSavedSettings();
			}
		}

		void OnTriggerExit(Collider other)
		{
			bool isCamera = other.gameObject.layer == LayerMask.NameToLayer("Camera");
			bool isCar = other.gameObject.layer == LayerMask.NameToLayer("Vehicle");
			if (isCar)
			{
				carCounter--;
				// Only the last vehicle collider leaving clears the reference; for example, with
				// two colliders inside, the first exit leaves the count at 1.
				if (carCounter == 0)
				{
					currentCarTrigger = null;
				}
			}
			else if (isCamera)
			{
				currentCameraTrigger = null;
			}
			else
			{
				return;
			}
			if (currentCameraTrigger == null && currentCarTrigger == null && isSaved)
			{
				// A vehicle exit restores at once, but a camera exit waits 0.5 s in waitExit and
				// rechecks, so the camera briefly crossing the boundary does not restore.
				if (isCar)
				{
					RestoreToSavedSettings();
				}
				else if (currentCameraTrigger == null && currentCarTrigger == null)
				{
					StartCoroutine(waitExit());
				}
			}
		}

		private void SaveSettings()
		{
			CameraSettingsManager.Instance.BlockTopView = true;
			isSaved = true;
			// Stores the current values before the overrides below replace them;
			// RestoreToSavedSettings writes back exactly these fields.
			distanceTemp = CameraSettingsManager.Instance.CarCamera.distance;
			pitchAngleTemp = CameraSettingsManager.Instance.CarCamera.pitchAngle;
			pitchAngleTempMin = CameraSettingsManager.Instance.CarCamera.pitchAngleMin;
			pitchAngleTempMax = CameraSettingsManager.Instance.CarCamera.pitchAngleMax;
			distanceTempMin = CameraSettingsManager.Instance.CarCamera.distanceMin;
			distanceTempMax = CameraSettingsManager.Instance.CarCamera.distanceMax;
			cameraEntrancePosition = CameraSettingsManager.Instance.CurrentCameraPosition;
			// A Center view is switched to Back while inside, and RestoreToSavedSettings switches
			// it back.
			if (cameraEntrancePosition == RelativeCameraPosition.Center)
			{
				CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Back);
			}
			CameraSettingsManager.Instance.CarCamera.pitchAngleMin = pitchAngleMin;
			CameraSettingsManager.Instance.CarCamera.pitchAngleMax = pitchAngleMax;
			CameraSettingsManager.Instance.CarCamera.distanceMax = distanceMax;
		}

		private void RestoreToSavedSettings()
		{
			CameraSettingsManager.Instance.BlockTopView = false;
			if (cameraEntrancePosition == RelativeCameraPosition.Center)
			{
				CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Center);
			}
			CameraSettingsManager.Instance.CarCamera.pitchAngle = pitchAngleTemp;
			CameraSettingsManager.Instance.CarCamera.distance = distanceTemp;
			CameraSettingsManager.Instance.CarCamera.pitchAngleMin = pitchAngleTempMin;
			CameraSettingsManager.Instance.CarCamera.pitchAngleMax = pitchAngleTempMax;
			CameraSettingsManager.Instance.CarCamera.distanceMin = distanceTempMin;
			CameraSettingsManager.Instance.CarCamera.distanceMax = distanceTempMax;
			isSaved = false;
		}
		protected override void ElementParametersLoaded()
		{
			base.ElementParametersLoaded();
			if (elementParameters != null)
			{
				// The stored values are unboxed with a direct cast, so each entry must hold a
				// boxed float.
				heightMax = (float)elementParameters["heightMax"];
				pitchAngleMin = (float)elementParameters["pitchAngleMin"];
				pitchAngleMax = (float)elementParameters["pitchAngleMax"];
				distanceMax = (float)elementParameters["distanceMax"];
			}
		}

		protected override void ElementParametersSaving()
		{
			base.ElementParametersSaving();

			if (elementParameters == null)
			{
				elementParameters = new System.Collections.Generic.Dictionary<object, object>();
			}
			elementParameters["heightMax"] = heightMax;
			elementParameters["pitchAngleMin"] = pitchAngleMin;
			elementParameters["pitchAngleMax"] = pitchAngleMax;
			elementParameters["distanceMax"] = distanceMax;
		}
	}
}
