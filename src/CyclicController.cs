/*
 * Turns a DynamicDpad on the same object into two named InputControll values each frame and turns
 * the object toward the stick's direction. Start finds the dpad and adds both InputControll
 * components, so Update relies on Start having run. Update writes a dead-zoned analog value into
 * each control, but returns early while HeliController.Instance is null, which also skips all
 * steering. If rotationDpad is assigned, only that dpad steers, and only while it reports input.
 */
using UnityEngine;

public class CyclicController : MonoBehaviour {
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
		inputControll[0].name = "CyclicUpDown";
		inputControll[1].name = "CyclicLeftRight";
}
	
	// Update is called once per frame
	void Update () {
		
		float delta = Time.deltaTime;

		Vector3 movement;
		Quaternion rotation;

		if(dpad!=null)
		{
			// Only the direction of this vector is used, as the target for LookRotation; nothing
			// moves the position.
			movement = new Vector3 (dpad.Axes.x * movementSpeed * delta, 0, dpad.Axes.y * movementSpeed * delta);

			if(HeliController.Instance==null)
			{
				return;
			}
					
			// Dead zone: an axis between -0.1 and 0.1 writes 0, otherwise the raw value passes
			// through, e.g. 0.05 gives 0 and 0.4 gives 0.4.
			if(dpad.Axes.x > 0.1f)
			{
				inputControll[1].Value = dpad.Axes.x;
			}
			else if(dpad.Axes.x < -0.1f)
			{
				inputControll[1].Value = dpad.Axes.x;
			}
			else
			{
				inputControll[1].Value = 0.0f;
			}
			
			if(dpad.Axes.y > 0.1f)
			{
				inputControll[0].Value = dpad.Axes.y;
			}
			else if(dpad.Axes.y < -0.1f)
			{
				inputControll[0].Value = dpad.Axes.y;
			}
			else
			{
				inputControll[0].Value = 0.0f;
			}
			
			// A zero vector cannot feed LookRotation, so no input means no turn.
			if (movement.sqrMagnitude != 0 && rotationDpad == null)
			{
				rotation = Quaternion.LookRotation (movement);
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, delta * turnSpeed);
			}

		}

		if (rotationDpad != null && rotationDpad.HasNonZeroInput) {

			movement = new Vector3 (rotationDpad.Axes.x, 0, rotationDpad.Axes.y);

			rotation = Quaternion.LookRotation (movement);
			transform.rotation = Quaternion.Slerp (transform.rotation, rotation, delta * turnSpeed);
		}
	}
}
