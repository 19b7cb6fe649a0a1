/*
 * Rotates the object from the axes of a DynamicDpad on the same object, turning yaw, pitch or both
 * depending on axes. Pitch is kept in rotationY and clamped to minimumY..maximumY. Yaw is added to
 * the current local angle.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
	
	public enum RotationAxes {
		MouseXAndY = 0,
		MouseX = 1,
		MouseY = 2
	}
	
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;

	public float minimumX = -360f;
	public float maximumX = 360f;
	
	public float minimumY = -60f;
	public float maximumY = 60f;
	
	float rotationY = 0f;
	DynamicDpad dpad;

	void Awake ()
	{
		dpad = gameObject.GetComponent<DynamicDpad>();
	}

	void Update ()
	{
		if (axes == RotationAxes.MouseXAndY)
		{
			float rotationX = 0f;

			if(dpad!=null)
			{
				// Each frame adds axis times sensitivity: with x at 0.5 and the default 15, yaw
				// grows by 7.5 degrees.
				rotationX = transform.localEulerAngles.y + dpad.Axes.x * sensitivityX;
			
				rotationY += dpad.Axes.y * sensitivityY;
			}
			// The clamp also runs when there is no dpad, so the stored pitch stays in range.
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			// Pitch is negated so that positive y input tilts up, e.g. rotationY 70 clamps to 60
			// and gives an X angle of -60.
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		else if (axes == RotationAxes.MouseX)
		{
			if(dpad!=null)
			{
				transform.Rotate(0, dpad.Axes.x * sensitivityX, 0);
			}
			
		}
		else
		{
			if(dpad!=null)
			{
				rotationY += dpad.Axes.y * sensitivityY;
			}
			
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
	
	/// <summary>
	/// Freezing Rigidbody rotation keeps physics from overriding the angles set in Update.
	/// </summary>
	void Start ()
	{
		// Make the rigid body not change rotation
		   if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
}
