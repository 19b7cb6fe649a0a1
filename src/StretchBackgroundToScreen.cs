/*
 * Scales the background uniformly so its rendered width matches Util.ScreenWorldWidth. This
 * happens only when that width divided by the orthographic size exceeds fraction; otherwise the
 * scale is left alone. It runs in Start or, if no camera exists yet, once on CameraLoaded.
 */
using UnityEngine;

public class StretchBackgroundToScreen : MonoBehaviour
{
	#region Cached variables
	private float screenWorldWidth;
	private float screenWorldHeigth;

	private Vector3 realSize;

	private float fraction = 3.55f;

	Camera cam;

	#endregion

	#region Setups Methods
	void Start ()
	{
		cam = PlacementManager.Instance.Cam;
 
		if (cam != null)
		{
 			screenWorldWidth = ParkingGame.Util.ScreenWorldWidth(cam);
 			screenWorldHeigth = cam.orthographicSize;
		}

		// Measured once in Start, so repeated calls compute from this size rather than from an
		// already rescaled one.
		realSize = this.GetComponent<Renderer>().bounds.size;

        if (PlacementManager.Instance.Cam != null)
        {
            SetBackgroundSizeToScreen();
        }
        else
        {
            PlacementManager.Instance.CameraLoaded += HandleCameraLoaded;
        }
	}

    void OnDestroy() {
        PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
    }

    void HandleCameraLoaded() {
        PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;

        SetBackgroundSizeToScreen();
    }

    public void SetBackgroundSizeToScreen()
    {

        cam = PlacementManager.Instance.Cam;

        screenWorldWidth = ParkingGame.Util.ScreenWorldWidth(cam);
        screenWorldHeigth = cam.orthographicSize;

        if (screenWorldWidth / screenWorldHeigth > fraction)
        {
            // Example: a screen width of 20 and a measured width of 16 give scale 1.25 on x and y,
            // while z stays 1.
            float scale = screenWorldWidth / realSize.x;
            Vector3 someVector3 = new Vector3(scale, scale, 1);
            transform.localScale = someVector3;
        }
    }
	#endregion
}
