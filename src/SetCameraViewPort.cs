/*
 * Forces the assigned camera to a square aspect ratio once at start.
 */
using UnityEngine;

public class SetCameraViewPort : MonoBehaviour {

	private const float kAspect = 1.0f;

	public Camera cam;

	void Start () {
		cam.aspect = kAspect;
	}
}
