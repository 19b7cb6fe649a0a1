using System;
using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// Dragging on this touch area turns the view: outside, the car camera leaves its preset for
	/// the Free position and orbits the vehicle; in the cabin, the cabin camera looks sideways.
	/// </summary>
	public class CameraFreeMove : MonoBehaviour
	{
		private static CameraFreeMove instance;

		public static CameraFreeMove Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(CameraFreeMove)) as CameraFreeMove;
				}
				return instance;
			}
		}

		/// <summary>
		/// Degrees per unit of drag on the GUI camera.
		/// </summary>
		public float yawSpeed = 2f;
		public float pitchSpeed = 2f;

		public event Action CameraMoved;

		private ObserverCollider observerCollider;

		public CabinCamera cabinCamera
		{
			get
			{
				return CameraSettingsManager.Instance.CabCamera.GetComponent<CabinCamera>();
			}
		}

		void Start()
		{
			observerCollider = GetComponent<ObserverCollider>();
			observerCollider.Moving += HandleMoving;
		}

		void OnDestroy()
		{
			if (observerCollider != null)
			{
				observerCollider.Moving -= HandleMoving;
			}
		}

		void HandleMoving(ObserverTouch touch)
		{
			if (CameraSettingsManager.Instance.CurrentCamType == CameraType.Cabin)
			{
				cabinCamera.angleY += touch.deltaWorldPosition.x * yawSpeed;
			}
			else
			{
				if (CameraSettingsManager.Instance.CurrentCameraPosition != RelativeCameraPosition.Free)
				{
					CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Free);
				}
				CameraSettingsManager.Instance.CarCamera.yawAngle += touch.deltaWorldPosition.x * yawSpeed;
				CameraSettingsManager.Instance.CarCamera.pitchAngle -= touch.deltaWorldPosition.y * pitchSpeed;
			}
			if (CameraMoved != null)
			{
				CameraMoved();
			}
		}
	}
}
