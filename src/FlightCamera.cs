/*
 * Chase camera for the flight target, run in FixedUpdate. Each physics step it eases its distance
 * toward the clamped target distance and slerps its rotation toward the target's pitch and yaw
 * plus the user's pitch and yaw offsets. It then places itself behind the target along that
 * rotation. A vertical offset is added that rises toward a fixed height near the ground and
 * otherwise follows the cyclic up-down input.
 */
using UnityEngine;

public class FlightCamera : CarCameras
{
	private float dt;
	public float offsetYonLand = 5.0f;
	private float changePitchHeight = 5.0f;
	private float currentDistance_flight;
	private float planeAltitude;
	private float tempPitch;

	public float moveCameraUpDown = 0.3f;

	private float zRotBackCam;
	private Quaternion rotation_flight;
	private Vector3 offsetCamera;
	private Vector3 positionJ;
	private Quaternion getTargetRotation;

	public override void Start ()
	{
		myTransform = transform;
		mtarget = target;
		
		zRotBackCam = rotation_flight.eulerAngles.z;
	}

	/// <summary>
	/// Left empty so the inherited per-frame camera work does not run; all movement happens in
	/// FixedUpdate.
	/// </summary>
	public override void Update ()
	{
	}

	public override void LateUpdate ()
	{
	}

	void FixedUpdate ()
	{
		if (target) {
			dt = Time.fixedDeltaTime;
			planeAltitude = FlightManager.Instance.flightSim.altitude;

			distance = Mathf.Clamp (distance, distanceMin, distanceMax);
			pitchAngle = ClampAngle (pitchAngle, pitchAngleMin, pitchAngleMax);

			//computin distance
			currentDistance_flight = Mathf.Lerp (currentDistance_flight, distance, distanceDamping * dt);


			//camera vectors
			Vector3 behindOffset = new Vector3 (0, 0, -currentDistance_flight);

			//computing rotation
			rotation_flight = Quaternion.Slerp (myTransform.rotation, GetTargetRotation, dt * rotationDampening);

			// The offset is refreshed before the position uses it. The camera then sits
			// currentDistance_flight behind the target along the smoothed rotation, shifted by
			// that offset.
			SetOffsetCam ();

			//computing position
			positionJ = rotation_flight * behindOffset + (target.position + offsetCamera);

			myTransform.rotation = rotation_flight;
			myTransform.position = positionJ;
		}
	}

	private Quaternion GetTargetRotation {
		get {
			pitchAngle = ClampAngle (pitchAngle, pitchAngleMin, pitchAngleMax);
			getTargetRotation = Quaternion.Euler (pitchAngle + target.rotation.eulerAngles.x, yawAngle + target.rotation.eulerAngles.y, zRotBackCam);
			return getTargetRotation;
		}
	}

	/// <summary>
	/// Wraps the angle by a single 360 step, then clamps; for example -370 becomes -10 before the
	/// clamp.
	/// </summary>
	private static float ClampAngle (float yawAngle, float min, float max)
	{
		if (yawAngle < -360) {
			yawAngle += 360;
		} else if (yawAngle > 360) {
			yawAngle -= 360;
		}
		return Mathf.Clamp (yawAngle, min, max);
	}

	private void SetOffsetCam ()
	{
		// Below changePitchHeight (5 by default) the offset eases toward offsetYonLand. Higher up
		// it eases, ten times slower, toward moveCameraUpDown plus half the cyclic input, so an
		// input of 1 gives 0.8.
		if (planeAltitude < changePitchHeight) {
			offsetCamera.y = Mathf.Lerp (offsetCamera.y, offsetYonLand, dt);
		} else {
			offsetCamera.y = Mathf.Lerp (offsetCamera.y, moveCameraUpDown + PlayerInput.Instance.CyclicUpDown / 2, dt * .1f);
		}
	}

}
