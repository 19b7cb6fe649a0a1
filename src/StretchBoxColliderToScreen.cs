/*
 * Resizes a BoxCollider to the camera's visible world width and/or height minus a margin on each
 * side. It runs in Start, or once CameraLoaded fires if no camera exists yet.
 */
using UnityEngine;

public class StretchBoxColliderToScreen : MonoBehaviour
{
	public BoxCollider boxCollider;
	public Vector2 margin;
	public bool axisX = true;
	public bool axisY = true;

	public bool update;
	void Start ()
	{
		if (boxCollider == null)
		{
			boxCollider = GetComponent<BoxCollider>();
		}		
		if(PlacementManager.Instance.Cam != null)
		{
			SetBorderSizeToScreen();
		}
		else
		{
			PlacementManager.Instance.CameraLoaded += HandleCameraLoaded;
		}		
	}

	void OnDestroy()
	{
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
	}

	void HandleCameraLoaded()
	{
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;

		//setup size to fullscreen
		SetBorderSizeToScreen();
	}

	public void SetBorderSizeToScreen()
	{
		Camera cam = PlacementManager.Instance.Cam;

		float screenWorldWidth = ParkingGame.Util.ScreenWorldWidth(cam);
		float screenWorldHeigth = cam.orthographicSize * 2f;
		// The size is copied, changed on the chosen axes and assigned back, so disabled axes and z
		// keep their values. Example: orthographic size 5 and a margin.y of 0.5 give a height of
		// 9.
		Vector3 size = boxCollider.size;
		if (axisX)
		{
			size.x = screenWorldWidth - margin.x * 2f;
		}

		if (axisY)
		{
			size.y = screenWorldHeigth - margin.y * 2f;
		}
		boxCollider.size = size;
	}
}
