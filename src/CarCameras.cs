/*
 * Drives a follow camera rig that orbits a target at damped pitch, yaw and distance, and plays
 * crash look-at and look-from rotations on a child camera. Awake registers the rig with
 * CameraSettingsManager. Update builds a speed-based lead offset from the game's vehicle when the
 * view is steep. LateUpdate then smooths target position, rotation and distance and places the rig
 * behind the target. SetInPlaceImmediately snaps this state, and the two coroutines cancel each
 * other through two flags, each raising LookAtAnimationFinished when done.
 */
using System;
using System.Collections;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using UnityEngine;

public class CarCameras : MonoBehaviour {
	public enum CameraMode {
		WorldRelative = 0,
		TargetRelative = 1
	}

	public CameraMode cameraMode;
	public Transform target;
	public float yawAngle;
	public float pitchAngle;

	[HideInInspector]
	public Camera camera;
	public float distance = 10;
	public float rotationDampening = 4;
	public float targetPositionDampening = 5;
	public float distanceDamping = 5;

	public float pitchAngleMin = -2;
	public float pitchAngleMax = 90;
	public float distanceMin = 5;
	public float distanceMax = 100;
	public Vector3 targetOffset;
	public Vector3 targetOffset_2;

	Vector3 targetPosition;
	float currentDistance;
	float deltaTime;
	float previosTime;
	Vector3 lastTargetPosition;
	[HideInInspector]
	public Transform myTransform;
	[HideInInspector]
	public Transform mtarget;
	float t;
	Vector3 v;
	Vector3 f;

	Quaternion rotation;
	Vector3 vectorForward;

	float offsetEnabledPitch = 80f;
	float offsetDistance = 12f;

	bool isAnimatingLookAt;
	bool isAnimatingLookFrom;
	
	private void Awake()
	{
		camera = GetComponentInChildren<Camera>();
		CameraSettingsManager.Instance.RegisterCarCam(this);
	}

	public event Action LookAtAnimationFinished; 

	public virtual void Start () {
		myTransform = transform;
		mtarget = target;
	}

	public virtual void Update () {
		// The lead offset is only used above 80 degrees of pitch, that is, near a top-down view.
		if (GameManager.Instance.Vehicle != null && pitchAngle > offsetEnabledPitch) {

			if (GameManager.Instance.Vehicle.DrivingDirection > 0)
			{
				if (GameManager.Instance.Trailers == null)
				{
					vectorForward = GameManager.Instance.Vehicle.transform.forward;
				}
				else
				{
					// With trailers attached, the lead follows the last trailer's facing instead
					// of the vehicle's.
					vectorForward = GameManager.Instance.Trailers[GameManager.Instance.Trailers.Length - 1].transform.forward;
				}

				// The offset is the velocity times minus two, clamped to 12 units; velocity 3
				// gives -6 along forward, velocity 10 gives -20, which is clamped to -12.
				targetOffset = vectorForward * Mathf.Clamp(-2f * GameManager.Instance.Vehicle.Velocity, -offsetDistance, offsetDistance);
			}
			else
			{
				targetOffset = GameManager.Instance.Vehicle.transform.forward * Mathf.Clamp(2f * GameManager.Instance.Vehicle.Velocity, -offsetDistance, offsetDistance);
			}
			
		}
		else if (targetOffset != Vector3.zero){
			// Clears the lead as soon as the steep-view condition no longer holds.
			targetOffset = Vector3.zero;
		}
	}

	public virtual void LateUpdate () {
		if (target) {

			// While paused, the frame time comes from real time since the previous LateUpdate, so
			// rotation and distance damping keep running.
			if (Time.timeScale == 0) {
				deltaTime = Time.realtimeSinceStartup - previosTime;
				if (targetOffset_2 == Vector3.zero) {
					targetPosition = target.position;
}
			}
			else
			{
				deltaTime = Time.deltaTime;
				if (targetOffset_2 != Vector3.zero) {
					targetPosition = SmoothApproach(targetPosition, lastTargetPosition, target.position + target.forward * targetOffset_2.z + target.right * targetOffset_2.x + Vector3.up * targetOffset_2.y, targetPositionDampening);

				} else {
					targetPosition = SmoothApproach(targetPosition, lastTargetPosition, target.position, targetPositionDampening);
}
			}
			distance = Mathf.Clamp(distance, distanceMin, distanceMax);
			pitchAngle = ClampAngle(pitchAngle, pitchAngleMin, pitchAngleMax);

			// The fraction 1 - exp(-k*dt) makes damping frame-rate independent; k=4 and dt=0.02
			// give about 0.077 of the remaining gap per frame.
			rotation = Quaternion.Lerp(myTransform.rotation, GetTargetRotation(), 1f - Mathf.Exp(-rotationDampening * deltaTime));
			currentDistance = Mathf.Lerp(currentDistance, distance, 1f - Mathf.Exp(-distanceDamping * deltaTime));

			Vector3 negativeDistance = new Vector3(0.0f, 0.0f, -currentDistance);
			// The rig sits currentDistance back along the rotation's backward axis from the
			// smoothed target, shifted by the lead offset.
			Vector3 position = rotation * negativeDistance  + targetPosition + targetOffset;

			myTransform.rotation = rotation;
			myTransform.position = position;
			// Stores the raw target position, not the offset point, for the next SmoothApproach.
			lastTargetPosition = target.position;

		}
		previosTime = Time.realtimeSinceStartup;
	}



	/// <summary>
	/// Exponential follow that also carries the target's motion since last frame, so a moving
	/// target is tracked without lag; it returns the past position unchanged when Time.deltaTime is
	/// zero.
	/// </summary>
	Vector3 SmoothApproach(Vector3 pastPosition, Vector3 pastTargetPosition, Vector3 targetPosition, float speed){
		if (Time.deltaTime > 0) {
			// With dt 0.02 and speed 5, t is 0.1 and exp(-t) is about 0.905.
			t = Time.deltaTime * speed;
			v = (targetPosition - pastTargetPosition) / t;
			f = pastPosition - pastTargetPosition + v;
			return targetPosition - v + f * Mathf.Exp(-t);
		} else {
			return pastPosition;
		}
	}

	public void SetDistance(float distance)
	{
		this.distance = distance;
		// Setting both values removes any zoom transition.
		currentDistance = distance;
	}
	
	Quaternion GetTargetRotation(){
		switch (cameraMode) {
		case CameraMode.WorldRelative:
			// World-relative keeps the target's yaw and roll but uses an absolute pitch.
			return Quaternion.Euler(pitchAngle, yawAngle + target.rotation.eulerAngles.y, target.rotation.eulerAngles.z);
		case CameraMode.TargetRelative:
			{
				// Target-relative yaws about the target's up axis, then pitches about the yawed
				// right axis, so the target's own tilt carries into the view.
				Quaternion yawRotation = Quaternion.AngleAxis(yawAngle, target.up);
				Quaternion pitchRotation = Quaternion.AngleAxis(pitchAngle, yawRotation * target.right) * (yawRotation * target.rotation);
				return pitchRotation;
			}
		}
		return Quaternion.identity;
	}

	/// <summary>
	/// Wraps by a single 360 turn, then clamps; 370 becomes 10.
	/// </summary>
	static float ClampAngle (float yawAngle, float min, float max) {
		if (yawAngle < -360F) {
			yawAngle += 360F;
		}
		else if (yawAngle > 360F) {
			yawAngle -= 360F;
		}
		return Mathf.Clamp (yawAngle, min, max);
	}

	public void SetInPlaceImmediately()
	{
		// Distance and target position are snapped so the LateUpdate call below places the rig
		// without easing.
		currentDistance = distance;
		var localPosition = myTransform.position;
		myTransform.position = localPosition;

		if (targetOffset_2 != Vector3.zero)
		{
			targetPosition = target.position + target.forward * targetOffset_2.z + target.right * targetOffset_2.x + Vector3.up * targetOffset_2.y;
		}
		else
		{
			targetPosition = target.position;

		}
		lastTargetPosition = targetPosition;
		if (target) 
			myTransform.rotation = GetTargetRotation();
		// Runs one placement pass now instead of waiting for the next frame.
		LateUpdate();
	}

	public void StartLookAtAnimation(Vector3 crashPosition, float animationDuration)
	{
		if (isAnimatingLookFrom)
		{
			// StopAllCoroutines ends every coroutine on this behaviour, not only the look-from
			// one.
			StopAllCoroutines();
			isAnimatingLookFrom = false;
		}
		if (!isAnimatingLookAt)
		{
			isAnimatingLookAt = true;
			StartCoroutine(AnimateLookAt(crashPosition, animationDuration));
		}
	}

	public void StartLookFromAnimation()
	{
		if(isAnimatingLookAt) {
			StopAllCoroutines();
			isAnimatingLookAt = false;
		}
		if(!isAnimatingLookFrom) {
			isAnimatingLookFrom = true;
			StartCoroutine(AnimateLookFrom());
		}
	}

	/// <summary>
	/// Turns the child camera toward a world point using real time, so it works while paused; the
	/// Lerp factor grows by 0.3 per second, the aim is recomputed as the rig moves, and the loop
	/// ends when the Euler angles are close or the duration has passed.
	/// </summary>
	IEnumerator AnimateLookAt(Vector3 lookAtPosition, float animationDuration)
	{
		var childTransform = camera.transform;
		
		var startTime = Time.realtimeSinceStartup;
		var currentTime = 0.0f;

		var end = Quaternion.LookRotation(lookAtPosition - transform.position);
		while ((end.eulerAngles - childTransform.rotation.eulerAngles).sqrMagnitude > 0.1f && currentTime < animationDuration)
		{
			childTransform.rotation = Quaternion.Lerp(childTransform.rotation, end, currentTime * 0.3f); 
			yield return null;

			currentTime = Time.realtimeSinceStartup - startTime;

			end = Quaternion.LookRotation(lookAtPosition - transform.position);
		}

		isAnimatingLookAt = false;
		OnCrashAnimationFinished();
	}

	/// <summary>
	/// Eases the child camera's local rotation back to identity over half a second of real time,
	/// then sets it exactly.
	/// </summary>
	IEnumerator AnimateLookFrom()
	{
		var childTransform = camera.transform;
		
		var startTime = Time.realtimeSinceStartup;
		var currentTime = 0.0f;

		var end = Quaternion.identity;

		var begin = childTransform.localRotation;
		var duration = 0.5f;
		while (currentTime < duration)
		{
			childTransform.localRotation = Quaternion.Lerp(begin, end, currentTime / duration);
			yield return null;

			currentTime = Time.realtimeSinceStartup - startTime;
		}
		childTransform.localRotation = Quaternion.identity;

		isAnimatingLookFrom = false;
		OnCrashAnimationFinished();
	}

	public void OnCrashAnimationFinished()
	{
		var action = LookAtAnimationFinished;
		if (action != null) action();
	}
	
	public event Action<bool> DistanceChanged;

	/// <summary>
	/// Passes allowIncrease on to DistanceChanged subscribers, if any.
	/// </summary>
	public void OnDistanceChanged(bool allowIncrease)
	{
		var action = DistanceChanged;
		if (action != null) action(allowIncrease);
	}
}
