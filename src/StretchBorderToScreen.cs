/*
 * Sets the width and/or height of an exSpriteBorder to the camera's visible world size minus a
 * margin on each side, multiplied by 10. It runs in Start or once CameraLoaded fires.
 */
using UnityEngine;

public class StretchBorderToScreen : MonoBehaviour
{
	public exSpriteBorder boxCollider;

	public Vector2 margin;
	public bool axisX = true;
	public bool axisY = true;

	public bool update;
	
	void Start ()
	{
		if (boxCollider == null)
		{
			boxCollider = GetComponent<exSpriteBorder>();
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

		SetBorderSizeToScreen();
	}

	public void SetBorderSizeToScreen()
	{
		Camera cam = PlacementManager.Instance.Cam;
		
		float screenWorldWidth = ParkingGame.Util.ScreenWorldWidth(cam);
		// Orthographic size is half the view height, so size 5 with a margin.y of 0.5 gives a
		// height of (10 - 1) * 10 = 90.
		float screenWorldHeigth = cam.orthographicSize * 2f;

		if (axisX)
		{
			boxCollider.width = (screenWorldWidth - margin.x * 2) * 10f;
		}

		if (axisY)
		{
			boxCollider.height = (screenWorldHeigth - margin.y * 2) * 10f;
		}
	}
}
