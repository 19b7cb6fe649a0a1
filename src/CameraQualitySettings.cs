/*
 * Caps the frame rate at 30 and, when the test flag is set, pulls the camera's far clip plane in
 * to 1200.
 */
using UnityEngine;

public class CameraQualitySettings : MonoBehaviour {

	public bool checkForTestSlowDevice;

	void Awake() { 
		if( IsDevideSlow() ) {
			var rc = gameObject.GetComponent<Camera>(); 
			rc.farClipPlane = 1200;
		}

        Application.targetFrameRate = 30;
    }
	
	bool IsDevideSlow()
	{
		return checkForTestSlowDevice;
	}
}
