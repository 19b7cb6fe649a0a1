using UnityEngine;
using ParkingGame.Cameras;

public class TranslatePosition : MonoBehaviour
{

	#region Inspector properties

	public Camera guiCam;
	public Camera worldCam;
	public Transform worldTarget;

	public float guiCamDepthOffset = 0.5f;
	Vector3 targetOffset;
	public Vector3 targetOffsetCabCam;
	public Vector3 targetOffsetOutsideCam;
	public Vector3 minScale = Vector3.one * 0.1f;

	public bool clampToScreen;
	public bool isPointer;
	public bool scaleWithDistance;

	#endregion

	#region Cached variables
	private Vector3 targetPosition;
	private float dot;
	private Vector3 cross;
	#endregion

	#region Setups methods

	void Start()
	{
		if (guiCam == null)
		{
			guiCam = PlacementManager.Instance.Cam;
		}

		SetWorldCamera(CameraSettingsManager.Instance.CurrentCamType);
		CameraSettingsManager.Instance.CameraPositionChanged += HandleCameraPositionChanged;
	}

	void OnDestroy()
	{
		if (CameraSettingsManager.Instance != null)
		{
			CameraSettingsManager.Instance.CameraPositionChanged -= HandleCameraPositionChanged;
		}
	}

	void Update()
	{
		if (worldTarget)
		{
			transform.position = CalculatePosition();
			SetScale();
		}
	}

	void HandleCameraPositionChanged(RelativeCameraPosition relativePosition, ParkingGame.Cameras.CameraType cameraType)
	{
		SetWorldCamera(cameraType);
	}

	void SetScale()
	{
		if (scaleWithDistance)
		{
			// Scale is the inverse of distance, so at 4 units away the marker is 0.25; a target at
			// the camera position divides by zero.
			float scale = 1f / Vector3.Distance(worldCam.transform.position, worldTarget.position + targetOffset);
			transform.localScale = Vector3.one * scale;
		}
	}

	void SetWorldCamera(ParkingGame.Cameras.CameraType cameraType)
	{
		if (cameraType == ParkingGame.Cameras.CameraType.Cabin)
		{
			this.worldCam = CameraSettingsManager.Instance.CabCamera;
			targetOffset = targetOffsetCabCam;
		}
		else if (cameraType == ParkingGame.Cameras.CameraType.Outside)
		{
			this.worldCam = CameraSettingsManager.Instance.CarCamera.camera;
			targetOffset = targetOffsetOutsideCam;
		}
	}

	#endregion

	#region Transforms update methods

	Vector3 CalculatePosition()
	{
		//position the icon near a world event
		targetPosition = transform.position;
		targetPosition = worldCam.WorldToScreenPoint(worldTarget.position + targetOffset);

		//invert to direct the icon onto the outside of the screen
		dot = Vector3.Dot(worldCam.transform.forward, (worldTarget.position + targetOffset - worldCam.transform.position).normalized);

		// A negative dot means the target is behind the camera, where the projected point is
		// mirrored.
		if (dot < 0)
		{
			//find wich off-screen point the icon should be translated
			cross = Vector3.Cross(worldCam.transform.forward, (worldTarget.position + targetOffset - worldCam.transform.position).normalized);

			//use the cross vector direction to see what direction we should move the icon to
			if (cross.x > 0)
			{
				// The sign of the cross product picks the top or bottom edge for a target behind
				// the camera.
				targetPosition.y = Screen.height;
			}
			else
			{
				targetPosition.y = 0;
			}

			//Direction selection works in the inverted direction versus the one provided by the world target position, therefore
			//the X axis must be equally Inverted as Y in order to be properly placed
				targetPosition.x = Screen.width - targetPosition.x;
		}

		//force the icon to be on the screen
		if (clampToScreen)
		{
			//do the actual clamp
			targetPosition.x = Mathf.Clamp(targetPosition.x, 0, Screen.width);
			targetPosition.y = Mathf.Clamp(targetPosition.y, 0, Screen.height);

			//if the icon is a pointer then rotate it accordingly to the world target position
			if (isPointer)
			{
				// Corners are checked before edges so a marker at a corner points diagonally.
				if (targetPosition.x == 0 && targetPosition.y == 0)
				{
					transform.localRotation = Quaternion.Euler(0, 0, -45);
				}
				else if (targetPosition.x == Screen.width && targetPosition.y == 0)
				{
					transform.localRotation = Quaternion.Euler(0, 0, +45);
				}
				else if (targetPosition.x == 0 && targetPosition.y == Screen.height)
				{
					transform.localRotation = Quaternion.Euler(0, 0, -135);
				}
				else if (targetPosition.x == Screen.width && targetPosition.y == Screen.height)
				{
					transform.localRotation = Quaternion.Euler(0, 0, +135);
				}
				else if (targetPosition.x == 0)
				{
					transform.localRotation = Quaternion.Euler(0, 0, -90);
				}
				else if (targetPosition.x == Screen.width)
				{
					transform.localRotation = Quaternion.Euler(0, 0, +90);
				}
				else if (targetPosition.y == 0)
				{
					transform.localRotation = Quaternion.Euler(0, 0, 0);
				}
				else if (targetPosition.y == Screen.height)
				{
					transform.localRotation = Quaternion.Euler(0, 0, +180);
				}
				else if (transform.localRotation != Quaternion.identity)
					transform.localRotation = Quaternion.identity;
			}
		}

		//the last correction needed to set the icon on the correct world plane
		targetPosition = guiCam.ScreenToWorldPoint(targetPosition);
		// Depth is fixed in front of the GUI camera regardless of the projected depth.
		targetPosition.z = guiCam.transform.position.z + guiCamDepthOffset;
		return targetPosition;
	}
#endregion
}
