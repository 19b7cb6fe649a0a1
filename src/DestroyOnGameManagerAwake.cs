/*
 * On Awake, renders the attached camera once by hand, then immediately destroys its own game
 * object.
 */
using UnityEngine;

public class DestroyOnGameManagerAwake: MonoBehaviour {

	private Camera rendCamera;

	void Awake() {
		if (rendCamera == null)
			rendCamera = GetComponent<Camera> ();
		Render ();
	}

	void Render() {
		rendCamera.Render ();
		DestroyImmediate (gameObject);
	}
}
