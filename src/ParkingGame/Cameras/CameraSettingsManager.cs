/*
 * Holds the single shared state of the game's cameras: the outside orbit camera and the cabin
 * camera, the on-screen position buttons, and the current position and camera type. Once
 * GameManager exists, a vehicle load registers the buttons, directly or after the intro animation
 * finishes. It then computes the distance limits from the vehicle size and selects the outside
 * camera. Button presses, SetCameraPosition and ForceCameraPosition apply per-vehicle outside
 * presets, targeting the vehicle, a trailer, a sensor or a bus stop. Anything without a matching
 * button or preset falls back to free-move mode. Type and position changes are reported through
 * cameraTypeChange and CameraPositionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.VehicleSettings;
using ParkingGame.Waypoints;
using ParkingGame.IntroCameraAnimation;

namespace ParkingGame.Cameras
{
	public class CameraSettingsManager
	{
		private Dictionary<RelativeCameraPosition, CameraPositionCommand> buttons = new Dictionary<RelativeCameraPosition, CameraPositionCommand>();
		private RelativeCameraPosition currentPosition = RelativeCameraPosition.Back;
		private CameraType currentType;
		public bool isInLockedState = false;
		
		private static CameraSettingsManager instance;
		/// <summary>
		/// Init runs now in case GameManager already exists, and again on each InstanceInit so
		/// every new game scene is wired up.
		/// </summary>
		private CameraSettingsManager()
		{
			GameManager.InstanceInit += Init;
			Init();
		}

		/// <summary>
		/// Created lazily on first access.
		/// </summary>
		public static CameraSettingsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CameraSettingsManager();
				}
				return instance;
			}
		}

		public CarCameras CarCamera { get; private set; }

		public Camera CabCamera { get; private set; }

		public CameraType CurrentCamType
		{
			get
			{
				return currentType;
			}
			private set
			{
				currentType = value;
				// Every assignment notifies cameraTypeChange, even when the type is unchanged.
				if (cameraTypeChange != null)
				{
					cameraTypeChange(currentType);
				}
			}
		}

		public RelativeCameraPosition CurrentCameraPosition
		{
			get
			{
				return currentPosition;
			}
		}

		public bool BlockTopView { get; set; }
		public OutsideCameraSetting LastOutsideCameraSettings { get; set; }

		private void Init()
		{
			if (GameManager.Instance != null)
			{
				// The buttons of a game scene loaded before are gone with it.
				buttons.Clear();
				// With an intro animation, button wiring waits for the animation to finish;
				// otherwise it happens on the next vehicle load.
				if (IntroCameraAnimations.Instance != null)
				{
					GameManager.Instance.VehicleLoaded += InitButtonEventsForIntroCamera;
				}
				else
				{
					GameManager.Instance.VehicleLoaded += InitButtonEvents;
				}
				LastOutsideCameraSettings = new OutsideCameraSetting();
			}
		}

		public void RegisterCabinCam(Camera camera)
		{
			CabCamera = camera;
		}

		public void RegisterCarCam(CarCameras carCamera)
		{
			CarCamera = carCamera;
		}

		private void InitButtonEventsForIntroCamera()
		{
			IntroCameraAnimations.Instance.IntroCameraAnimationFinished += IntroCameraAnimations_Instance_IntroCameraAnimationFinished;
		}

		private void IntroCameraAnimations_Instance_IntroCameraAnimationFinished()
		{
			IntroCameraAnimations.Instance.IntroCameraAnimationFinished -= IntroCameraAnimations_Instance_IntroCameraAnimationFinished;
			InitButtonEvents();
		}

		private void InitButtonEvents()
		{
			// Unsubscribes itself, so buttons are collected once per scene. When two commands
			// share a position, the one found later replaces the earlier one in the dictionary.
			GameManager.Instance.VehicleLoaded -= InitButtonEvents;
			UnityEngine.Object[] objects = UnityEngine.Object.FindObjectsOfType(typeof(CameraPositionCommand));
			foreach (UnityEngine.Object o in objects)
			{
				CameraPositionCommand camButton = (CameraPositionCommand)o;
				camButton.button.StateChange += HandleButtonStateChange;
				buttons[camButton.cameraPosition] = camButton;
			}
			InitSettings();
			if (IntroCameraAnimations.Instance == null)
			{
				// Without an intro, each later vehicle load recomputes the distance limits for the
				// new vehicle.
				GameManager.Instance.VehicleLoaded += InitSettings;
			}
		}

		private void InitSettings()
		{
			SetOutsideCameraPosition(RelativeCameraPosition.Back);

			// Finds the two largest bounds extents. For extents (1, 0.8, 2.5), max becomes 2.5 and
			// max2 becomes 1. distanceMin is then sqrt(6.25 + 1) + 0.5 ≈ 3.19, keeping the camera
			// just outside the vehicle's largest cross-section.
			float max = float.MinValue;
			float max2 = float.MinValue;
			Vector3 bounds = GameManager.Instance.VehicleSize.totalBounds.extents;
			for (int i = 0; i < 3; i++)
			{
				if (bounds[i] > max)
				{
					max2 = max;
					max = bounds[i];
				}
				else if (bounds[i] > max2)
				{
					max2 = bounds[i];
				}
			}
			CarCamera.distanceMin = Mathf.Sqrt(max * max + max2 * max2) + 0.5f;
			CarCamera.distanceMax = VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.OutsideMaxDistance;
			// With an intro animation, the camera is left where the animation puts it instead of
			// snapping into place.
			if (IntroCameraAnimations.Instance == null)
			{
				CarCamera.SetInPlaceImmediately();
			}
			SetCameraType(CameraType.Outside);
		}

		private void SetButtonState()
		{
			CameraPositionCommand cameraPositionCommand;
			// A position with a button marks that button as default and on; any other position
			// switches to free-move mode.
			if (buttons.TryGetValue(currentPosition, out cameraPositionCommand))
			{
				cameraPositionCommand.button.defaultState = true;
				cameraPositionCommand.button.State = true;
			}
			else
			{
				SetFreeMoveMode();
			}
		}

		private void HandleButtonStateChange(bool arg1, SwitchButton arg2)
		{
			// Only the button being switched on acts; the release of the previous one is ignored.
			if (arg1)
			{
				CameraPositionCommand settings = arg2.GetComponent<CameraPositionCommand>();
				currentPosition = settings.cameraPosition;
				SetCameraType(settings.cameraType);
				if (settings.cameraType == CameraType.Outside)
				{
					SetCameraPosition(currentPosition);
				}
				OnCameraPositionChanged(currentPosition, CurrentCamType);
			}
		}
		private void SetFreeMoveMode()
		{
			// While locked, free mode is refused and currentPosition is left as the caller set it.
			if (isInLockedState) return;

			currentPosition = RelativeCameraPosition.Free;
			CarProximitySensor sensor = null;
			if (GameManager.Instance != null && GameManager.Instance.Vehicle != null)
			{
				if (GameManager.Instance.Vehicle.Sensors != null)
				{
					// Free mode orbits the center sensor when the vehicle has one, otherwise the
					// vehicle itself.
					sensor = GameManager.Instance.Vehicle.Sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Center);
				}
				if (sensor == null)
				{
					CarCamera.target = GameManager.Instance.Vehicle.transform;
				}
				else
				{
					CarCamera.target = sensor.transform;
				}
				// With the outside camera active, the first pressed button is cleared without
				// raising its event, so HandleButtonStateChange does not switch the view back.
				if (!CabCamera.enabled)
				{
					foreach (CameraPositionCommand command in buttons.Values)
					{
						if (command.button.State)
						{
							command.button.SetStateWithoutEvent(false);
							break;
						}
					}
				}
			}
		}

		public void ChangeCameraType(CameraType cameraType)
		{
			SetCameraType(cameraType);
			// Reports Back as the position whatever currentPosition holds.
			OnCameraPositionChanged(RelativeCameraPosition.Back, cameraType);
		}

		public void SetCameraType(CameraType cameraType)
		{
			// Types other than Outside and Cabin leave both cameras' enabled flags unchanged but
			// are still stored and announced.
			switch (cameraType)
			{
				case CameraType.Outside:
					CarCamera.camera.enabled = true;
					CabCamera.enabled = false;
					break;
				case CameraType.Cabin:
					CarCamera.camera.enabled = false;
					CabCamera.enabled = true;
					break;
			}
			CurrentCamType = cameraType;
		}

		public Camera GetCurrentCamera()
		{
			switch (CurrentCamType)
			{
				case CameraType.Outside:
					return CarCamera.camera;
				case CameraType.Cabin:
					return CabCamera;
			}
			// Types other than Outside and Cabin have no camera.
			return null;
		}

		public void SetOutsideCameraPosition(RelativeCameraPosition position)
		{
			currentPosition = position;

			CameraPositionCommand cameraPositionCommand;
			if (buttons.TryGetValue(currentPosition, out cameraPositionCommand))
			{
				cameraPositionCommand.button.defaultState = true;
				cameraPositionCommand.button.State = true;
			}
			else
			{
				SetFreeMoveMode();
			}
		}

		public void SetCameraPosition(RelativeCameraPosition position)
		{
			if (position != RelativeCameraPosition.Free)
			{
				RelativeCameraPosition pos = position;
				// With reversed steering, side views are mirrored; for example, Left selects the
				// Right preset and records Right as currentPosition.
				if (PlayerInput.Instance.ReverseSteering)
				{
					if (position == RelativeCameraPosition.Left || position == RelativeCameraPosition.Right)
					{
						pos = position == RelativeCameraPosition.Left ? RelativeCameraPosition.Right : RelativeCameraPosition.Left;
					}
				}
				currentPosition = pos;
				OutsideCameraSetting settings = VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.OutsideCameraPositions.FirstOrDefault(x => x.RelativePosition == pos);
				SetCameraParameters(settings);
			}
			else
			{
				SetFreeMoveMode();
			}
		}

		private void SetCameraParameters(OutsideCameraSetting cameraSetting)
		{
			CarCamera.yawAngle = cameraSetting.YawAngle;
			CarCamera.distance = cameraSetting.Distance;
			CarCamera.pitchAngle = cameraSetting.PitchAngle;
			CarCamera.target = SelectCameraTarget(cameraSetting.Target);
			// The true argument is passed after distance, pitch, yaw and target are all set.
			CarCamera.OnDistanceChanged(true);
		}

		public void ForceCameraPosition(OutsideCameraSetting cameraSetting)
		{
			// Unlike SetCameraPosition, the given setting is applied as is, with no
			// reverse-steering swap and no preset lookup.
			currentPosition = cameraSetting.RelativePosition;
			SetButtonState();
			SetCameraParameters(cameraSetting);
		}

		public Transform SelectCameraTarget(CameraTarget camTarget)
		{
			// The vehicle transform is the fallback for every case whose sensor or trailer is
			// missing, and for targets not listed below.
			Transform target = GameManager.Instance.Vehicle.transform;
			CarProximitySensor[] sensors = GameManager.Instance.Vehicle.Sensors;
			switch (camTarget)
			{
				case CameraTarget.Trailer:
					if (GameManager.Instance.Trailers != null)
					{
						// The last trailer in the array, the end of the chain, is targeted.
						target = GameManager.Instance.Trailers[GameManager.Instance.Trailers.Length - 1].transform;
					}
					break;
				case CameraTarget.SensorBack:
					CarProximitySensor backSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Back);
					if (backSensor != null)
					{
						target = backSensor.transform;
					}
					break;
				case CameraTarget.SensorFront:
					CarProximitySensor frontSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Front);
					if (frontSensor != null)
					{
						target = frontSensor.transform;
					}
					break;
				case CameraTarget.SensorLeft:
					CarProximitySensor leftSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Left);
					if (leftSensor != null)
					{
						target = leftSensor.transform;
					}
					break;
				case CameraTarget.SensorRight:
					CarProximitySensor rightSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Right);
					if (rightSensor != null)
					{
						target = rightSensor.transform;
					}
					break;
				case CameraTarget.SensorCenter:
					CarProximitySensor centerSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Center);
					if (centerSensor != null)
					{
						target = centerSensor.transform;
					}
					break;
				case CameraTarget.BusStop:
					// The active waypoint is cast directly, so this case requires it to be a
					// BusStop.
					target = ((BusStop)WaypointManager.Instance.ActiveWaypoint).CamPos;
					break;
				case CameraTarget.SensorBonnet:
					CarProximitySensor bonnetSensor = sensors.FirstOrDefault(x => x.relativePosition == RelativeCameraPosition.Bonnet);
					if (bonnetSensor != null)
					{
						target = bonnetSensor.transform;
					}
					break;
			}
			return target;
		}

		public event Action<RelativeCameraPosition, CameraType> CameraPositionChanged;

		public Action<CameraType> cameraTypeChange;
		/// <summary>
		/// Raised only from HandleButtonStateChange and ChangeCameraType.
		/// </summary>
		private void OnCameraPositionChanged(RelativeCameraPosition position, CameraType type)
		{
			if (CameraPositionChanged != null)
			{
				CameraPositionChanged(position, type);
			}
		}

		public void SetCameraForBusStop()
		{
			BusStop busStop = (BusStop)WaypointManager.Instance.ActiveWaypoint;
			// The current yaw, distance and pitch are copied into LastOutsideCameraSettings before
			// the bus stop's values overwrite them.
			LastOutsideCameraSettings.YawAngle = CarCamera.yawAngle;
			LastOutsideCameraSettings.Distance = CarCamera.distance;
			LastOutsideCameraSettings.PitchAngle = CarCamera.pitchAngle;

			CarCamera.yawAngle = busStop.busOutsideCameraYaw;
			CarCamera.distance = busStop.busOutsideCameraDistance;
			CarCamera.pitchAngle = busStop.busOutsideCameraPich;
			CarCamera.target = SelectCameraTarget(CameraTarget.BusStop);
			CarCamera.OnDistanceChanged(true);
		}
	}
}
