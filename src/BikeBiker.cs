/*
 * Drives a rider's Animator from the bike's state each frame and pins hands and feet to target
 * transforms with IK. Start finds BikeDynamics on a parent and takes its drivetrain and
 * controller. Update copies steering and speed into Animator parameters and sets per-limb IK
 * flags. OnAnimatorIK then applies those flags, so they are the only state handed from Update to
 * the IK pass.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BikeBiker : MonoBehaviour
{
	private Animator animator;
	private BikeDynamics dynamics;
	private BikeDrivetrain drivetrain;
	private BikeController controller;

	[Header("Targets")]
	public Transform leftHandTarget;
	public Transform rightHandTarget;
	private bool ikReady;

	private bool ikLeftHand;
	private bool ikRightHand;

	public bool useIKOnFeet = false;

	public Transform leftFootTarget;
	public Transform rightFootTarget;

	private bool ikLeftFoot;
	private bool ikRightFoot;

	/// <summary>
	/// Counts airborne time; once it reaches 0.5 s, standUp is set and forces WHEELIE on. At 60
	/// fps, that takes about 30 frames in the air.
	/// </summary>
	private float timerStandUp = 0;
	private float timeToStandUp = 0.5f;
	private bool standUp = false;

	private float steering;
	private float velo;
	private float velo2;
	private bool inWheelie;
	private void Start()
	{
		dynamics = GetComponentInParent<BikeDynamics>();
		drivetrain = dynamics.drivetrain;
		controller = dynamics.carController;
		if (dynamics && drivetrain && controller)
		{
			Debug.Log("All scripts ok");
		}
		animator = GetComponent<Animator>();
		ikReady = true;

		animator.Play("IDLE");
	}

	private void Update()
	{
		steering = controller.steering;
		velo = dynamics.velo;
		velo2 = dynamics.velo2;
		inWheelie = dynamics.InWheelie;
		// When time is paused (deltaTime near zero), drive, reverse and steer are cleared and the
		// limb flags keep their last values.
		if (Time.deltaTime < Mathf.Epsilon)
		{
			animator.SetFloat("STEER", 0);
			animator.SetBool("REVERSE", false);
			animator.SetBool("DRIVE", false);
			return;
		}
		var minVelo = 0.5f;
		// At or below 0.5, the rider idles: hands stay on IK, feet are released and playback speed
		// returns to 1.
		if (dynamics.velo > minVelo)
		{
			animator.SetFloat("STEER", steering);
			animator.SetFloat("VELO", velo);
			// The sign of velo2 picks forward riding, where all four limbs get IK, over reverse.
			if (velo2 > 0)
			{
				ikLeftHand = true;
				ikRightHand = true;

				ikLeftFoot = true;
				ikRightFoot = true;
				var angle = Mathf.Abs(steering);

				animator.SetFloat("STEER", steering);

				// Touching the ground resets both the timer and standUp, so only continuous
				// airtime counts.
				if (!drivetrain.OnGround())
				{
					timerStandUp += Time.deltaTime;
					if (timerStandUp >= timeToStandUp)
					{
						standUp = true;
					}
				}
				else
				{
					timerStandUp = 0;
					standUp = false;
				}

				animator.SetBool("DRIVE",  true);

				if (inWheelie || standUp)
				{
					animator.SetBool("WHEELIE", true);
				}
				else
				{
					animator.SetBool("WHEELIE", false);
				}
			}
			else
			{
				animator.speed = 1;
				animator.SetBool("REVERSE", true);
				// In reverse, playback speed follows velo, so the animation runs faster as the
				// bike moves faster.
				animator.speed = velo;
				timerStandUp = 0;
			}
		}
		else
		{

			animator.SetFloat("STEER", 0);
			animator.SetBool("REVERSE", false);
			animator.SetBool("DRIVE", false);
			ikLeftHand = true;
			ikRightHand = true;
			ikLeftFoot = false;
			ikRightFoot = false;
			animator.speed = 1;
		}
	}

	private void OnAnimatorIK()
	{

		// Each limb is pinned at full weight only when its flag is set and its target is assigned.
		if (animator && ikReady)
		{
			// left hand.
			if (ikLeftHand && leftHandTarget)
			{
				SetIK(AvatarIKGoal.LeftHand, 1f, leftHandTarget);
			}

			if (ikRightHand && rightHandTarget)
			{
				SetIK(AvatarIKGoal.RightHand, 1f, rightHandTarget);
			}

			if (ikLeftFoot && leftFootTarget)
			{
				SetIK(AvatarIKGoal.LeftFoot, 1f, leftFootTarget);
			}

			if (ikRightFoot && rightFootTarget)
			{
				SetIK(AvatarIKGoal.RightFoot, 1f, rightFootTarget);
			}
		}

	}

	/// <summary>
	/// Copies the target's world position and rotation.
	/// </summary>
	void SetIK(AvatarIKGoal ikGoal, float weight, Transform target)
	{
		animator.SetIKPositionWeight(ikGoal, weight);
		animator.SetIKRotationWeight(ikGoal, weight);
		animator.SetIKPosition(ikGoal, target.position);
		animator.SetIKRotation(ikGoal, target.rotation);
	}

	/// <summary>
	/// Sets position only and leaves the rotation weight as it was.
	/// </summary>
	void SetIK(AvatarIKGoal ikGoal, float weight, Vector3 position)
	{
		animator.SetIKPositionWeight(ikGoal, weight);
		animator.SetIKPosition(ikGoal, position);
	}

	void SetIK(AvatarIKGoal ikGoal, float weight, Vector3 position, Quaternion rotation)
	{
		animator.SetIKPositionWeight(ikGoal, weight);
		animator.SetIKRotationWeight(ikGoal, weight);
		animator.SetIKPosition(ikGoal, position);
		animator.SetIKRotation(ikGoal, rotation);
	}

	/// <summary>
	/// Zeroes the position and rotation weights for this goal and the look-at weight.
	/// </summary>
	void ResetIK(AvatarIKGoal ikGoal)
	{
		animator.SetIKPositionWeight(ikGoal, 0f);
		animator.SetIKRotationWeight(ikGoal, 0f);
		animator.SetLookAtWeight(0f);
	}
}
