/*
 * Turns a DynamicDpad on the same object into Throttle and TailRotor values each frame and turns
 * the object toward the stick's direction. Unlike analog output, each value is snapped to -1, 0 or
 * 1. Start adds both InputControll components, and Update returns early while
 * HeliController.Instance is null, which also skips steering. When rotationDpad is assigned, only
 * that dpad steers the facing.
 */
using UnityEngine;

public class ThrottleTailController : MonoBehaviour {
	public Camera mainCamera;
	public float cameraHeight = 10.0f;
	public float movementSpeed = 10.0f;
	public float turnSpeed = 10.0f;
	public DynamicDpad rotationDpad;
	InputControll[] inputControll;
	DynamicDpad dpad;
	CharacterController controller;

	void Start () {
		dpad = gameObject.GetComponent<DynamicDpad>();

		inputControll = new InputControll[2];
		for(int i=0; i<inputControll.Length; i++)
		{
			inputControll[i] = gameObject.AddComponent<InputControll>();
		}
		inputControll[0].name = "Throttle";
		inputControll[1].name = "TailRotor";
}
	
	// Update is called once per frame
	void Update () {
		
		float delta = Time.deltaTime;

		Vector3 movement;
		Quaternion rotation;

		if(dpad!=null)
		{
			movement = new Vector3 (dpad.Axes.x * movementSpeed * delta, 0, dpad.Axes.y * movementSpeed * delta);

			if(HeliController.Instance==null)
			{
				return;
			}
					
			// The 0.5 threshold makes the output stepped: x of 0.7 gives 1, -0.3 gives 0 and -0.6
			// gives -1.
			if(dpad.Axes.x > 0.5f)
			{
				inputControll[1].Value = 1.0f;
			}
			else if(dpad.Axes.x < -0.5f)
			{
				inputControll[1].Value = -1.0f;
			}
			else
			{
				inputControll[1].Value = 0.0f;
			}
			
			if(dpad.Axes.y > 0.5f)
			{
				inputControll[0].Value = 1.0f;
			}
			else if(dpad.Axes.y < -0.5f)
			{
				inputControll[0].Value = -1.0f;
			}
			else
			{
				inputControll[0].Value = 0.0f;
			}
			
			if (movement.sqrMagnitude != 0 && rotationDpad == null)
			{
				rotation = Quaternion.LookRotation (movement);
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, delta * turnSpeed);
			}

		}

		// HasNonZeroInput guards LookRotation against a zero vector. Without this dpad's input,
		// the facing is left unchanged.
		if (rotationDpad != null && rotationDpad.HasNonZeroInput) {

			movement = new Vector3 (rotationDpad.Axes.x, 0, rotationDpad.Axes.y);

			rotation = Quaternion.LookRotation (movement);
			// Slerp with delta times turnSpeed eases toward the target: at 60 fps with turnSpeed
			// 10, each frame closes about a sixth of the remaining angle.
			transform.rotation = Quaternion.Slerp (transform.rotation, rotation, delta * turnSpeed);
		}
	}
}
