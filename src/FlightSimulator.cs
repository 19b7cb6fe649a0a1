/*
 * Flies a player aircraft on a Unity Rigidbody each physics step: it reads throttle and button or
 * tilt steering, turns the compass and speed-meter needles, then applies ground or air handling
 * through torque, force and direct rotation. Start subscribes to game, waypoint and steering
 * events, whose handlers move targetWaypoint for the compass and respawn. Collision callbacks
 * count wheel contacts, which FixedUpdate turns into planeIsOnLand; a contact that isn't a wheel
 * on a landing area, slow enough, hides the model and reports a crash. Respawn runs
 * AnotherGo_airplane, then FixedUpdate pins the pose while isRespawing holds, then GoAfterRespawn
 * releases it.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Enumerations;
using ParkingGame;
using ParkingGame.Waypoints;
using ParkingGame.UI;

public class FlightSimulator : Vehicle
{
	public bool limitLandingSpeed = true;
	/// <summary>
	/// Compared with speedRelativeToMax in OnCollisionEnter, so a wheel touching down faster than
	/// this fraction of full speed counts as a crash.
	/// </summary>
	public float maxLandingSpeed = 0.6f;
	public bool freeRotation;
	/// <summary>
	/// When freeRotation is false, roll torque toward a steeper bank is cleared once the bank
	/// passes 70% of this; with 90 that is between 63 and 297 degrees of euler z.
	/// </summary>
	public int maxRollRotationAngle = 90;
	public int maxPitchRotationAngle = 90;
	/// <summary>
	/// Start multiplies this by 500000 into speedMultiplierTemp, the full-throttle force; with 1
	/// the plane is pushed with up to 500000 units.
	/// </summary>
	public float speedMultiplier = 1;	//	Multiplier for throttle input speed.
	/// <summary>
	/// On the ground above takeoffSpeed, pulling back eases pitch torque toward axisVertical * 10 *
	/// this, so -1 input with strength 1 aims at -10.
	/// </summary>
	public float takeOffStrength = 1;	//	Multiplier for take off difficulity. The higher this variable, the faster fixed wing turns into the air borne state.
	/// <summary>
	/// Scales the yaw torque that a bank produces in the air.
	/// </summary>
	public float yawRotationSpeed = 1;	//	Rotation speed of orbital rotation.
	/// <summary>
	/// Target pitch torque per unit of stick in pro mode; below 5 units of altitude only 70% of it
	/// is used.
	/// </summary>
	public float pitchAxisSpeedPRO = 2;

	public float rollAxisSpeedPRO = 2;
	/// <summary>
	/// When set and any wheel is down, a torque about the local x axis is added every step from the
	/// speed.
	/// </summary>
	public bool airplaneHaveASingleBackWheel;

	//	Layers.
	public LayerMask altitudeCheckLayers;					// Altitude check layers.

	public PropellerSound propellerSound; 				//	Propeller sound.
	/// <summary>
	/// Origin of the altitude ray; its local y offset is subtracted from the hit distance.
	/// </summary>
	public GameObject rayPoint;

	[HideInInspector]
	public bool planeIsOnLand;
	[HideInInspector]
	public bool levelStartInAir;
	[HideInInspector]
	public bool isRespawing;




	[HideInInspector]
	public Transform thisTrans;

	[HideInInspector]
	public Rigidbody thisRigid;

	[HideInInspector]
	public float speedRelativeToMax;
	[HideInInspector]
	public float altitude;
	[HideInInspector]
	public float distanceFromToLandingPlace;
	[HideInInspector]
	public SteeringType steeringType;
	[HideInInspector]
	public Vector3 respPos;
	[HideInInspector]
	public Quaternion respRot;
	/// <summary>
	/// Holds the assigned sensitivity raised to the 8th power; it divides every steering lerp rate.
	/// </summary>
	private float _steeringSensitivity;
	public GameObject airplaneVisualModel;
	private float tempForce = 1;
	/// <summary>
	/// Fraction of full speed: with two wheels down below it pitch input is cancelled, above it
	/// pulling back adds takeoff torque.
	/// </summary>
	private float takeoffSpeed = 0.4f;
	private Vector3 airportEndPos;
	private Vector3 moveRay;
	private Vector3 dirVector;
	private Vector3 forceAirPlane;
	private Vector3 rot_arrow_north;
	private Vector3 rot_arrow_compass;
	private Vector3 rot_speedMeter;
	private Vector3 startPosition_airplane;
	private Vector3 accel;
	private Vector3 vecVelocity;
	private Vector3 torque;
	private Vector3 torque2;
	private Vector3 currRot;
	private Vector3 freezePosition;

 	private bool waypointsVisitedAll;
	private bool useJoy;
	private bool isGameFinished;
    private bool isGameStarted;
	private bool landingGearHidden;
	private bool isBreaking;
	private bool wingTrails;
	private bool freezeAirplane;
	private bool _wheelsCheck;
	private bool _roadCheck;
	private bool onLandRespawn;

	private RaycastHit hit;
	private int saveCount;
	/// <summary>
	/// Raised by each good contact in OnCollisionEnter, overwritten by the contact count in
	/// OnCollisionStay and OnCollisionExit, and zeroed each step above 1 unit of altitude.
	/// </summary>
	private int numOfWheelsOnLand;
	private int numOfWaypoints;

	private float dt;
	private float speedTo;
	private float relativeSpeed;
	private float throttleVal;
	private float vRot;
	private float hRot;
	private float vChange;
	private float time1;
	private float speedMultiplierTemp;


	/// <summary>
	/// Bank magnitude folded into 0..180 degrees from euler z, so 300 reads as 60.
	/// </summary>
	private float rollRotCheck;
	private float rollRotCheckTemp;
	/// <summary>
	/// Ground yaw in degrees per step, kept within plus or minus 0.25.
	/// </summary>
	private float turnVal;

	/// <summary>
	/// Compared directly against the layer index of the collided object in OnCollisionStay and
	/// OnCollisionExit.
	/// </summary>
	private const int roadLayer = 9;

	/// <summary>
	/// Point the compass needle aims at: the plane's own start position, then the active waypoint,
	/// then the landing marker.
	/// </summary>
	private Vector3 targetWaypoint;
	private Vector3 additionalForce;
	private Vector3 onLandForce;
	private Quaternion rotateTo;
	private Quaternion rotToLocal;
	private Quaternion startRotation_airplane;
	private Quaternion freezeRotation;

	private GameObject thisAirplane;
	private GameObject arrow_north;
	private GameObject arrow_compass_rot_bone;
	private GameObject arrow_speedMeter;
	private Camera airplaneCamera;
	private exSpriteFont distanceIndicator;
	private exSpriteFont altitudeIndicator;
	private AirplaneState gameState;
	private JoystickYaxeMove joystickYaxeMove;

	private AirplaneData getAirplaneData = new AirplaneData();
	/// <summary>
	/// Reads and writes go through the FlightManager singleton, so other components see the same
	/// steering values this class computes.
	/// </summary>
	private float axisHorizontal
	{
		get
		{
			return FlightManager.Instance.axisHorizontal;
		}
		set
		{
			FlightManager.Instance.axisHorizontal = value;
		}
	}
	private float axisVertical
	{
		get
		{
			return FlightManager.Instance.axisVertical;
		}
		set
		{
			FlightManager.Instance.axisVertical = value;
		}
	}

	/// <summary>
	/// Removes the same four handlers Start adds; the null checks skip singletons that no longer
	/// exist at teardown.
	/// </summary>
	void OnDestroy()
	{
		if(SteeringButtonsControll.Instance != null)
		{
			SteeringButtonsControll.Instance.SteeringTypeChanged -= HandleSteeringTypeChanged;
		}

		if(GameManager.Instance != null)
		{
			GameManager.Instance.GameStarted -= HandleGameStarted;
			GameManager.Instance.GameFinished -= HandleGameFinished;
		}

		if(WaypointManager.Instance != null)
		{
			WaypointManager.Instance.WaypointVisited -= HandleWaypointVisited;
		}
	}

	//	Init values.
	void Start()
	{
		airplaneCamera = FlightManager.Instance.CarCamera;

		FlightManager.Instance.flightSim = this;

		SteeringButtonsControll.Instance.SteeringTypeChanged += HandleSteeringTypeChanged;
		WaypointManager.Instance.WaypointVisited += HandleWaypointVisited;
		GameManager.Instance.GameFinished += HandleGameFinished;
		GameManager.Instance.GameStarted += HandleGameStarted;

		torque = Vector3.zero;
		torque2 = Vector3.zero;

		thisAirplane = gameObject;
		thisTrans = transform;
		thisRigid = GetComponent<Rigidbody>();
		// Full-throttle force used as the scale for every speed value below.
		speedMultiplierTemp = speedMultiplier * 500000;


		// Altitude needs rayPoint and altitudeCheckLayers set; more than 10 units of height starts
		// the level airborne.
		if(Altitude > 10)
		{
			gameState = AirplaneState.inAirSpeedUp;
			levelStartInAir = true;
		}
		else
		{
			gameState = AirplaneState.onLandRespawnSpeedUp;
		}

		// Starting at its own position makes the snapshot saved next hold the start point as the
		// respawn target.
		targetWaypoint = thisTrans.position;

		// GetAirplaneData reads thisTrans.rotation, so this must follow the thisTrans assignment
		// above.
		FlightManager.Instance.SaveAirplaneData(GetAirplaneData);

		// Applies the current option at once so steeringType is right before any change event
		// arrives.
		HandleSteeringTypeChanged(SteeringOptionsManager.Instance.CurrentType);

		arrow_north = FlightManager.Instance.arrow_north;
		arrow_compass_rot_bone = FlightManager.Instance.arrow_compass_rot_bone;
		arrow_speedMeter = FlightManager.Instance.arrow_speedMeter;


		propellerSound.sound.loop = true;
		propellerSound.sound.Play();
		// Start pose used when respawning with no waypoints visited and for the airborne hold
		// before the game starts.
		startPosition_airplane = thisTrans.position;
		startRotation_airplane = thisTrans.rotation;
	}

	/// <summary>
	/// Hiding the model also freezes the plane, because FixedUpdate rewrites the stored freeze pose
	/// each step while freezeAirplane is set; showing it resumes physics and sound.
	/// </summary>
	public void ManageAirplaneVisual(bool enable)
	{
		airplaneVisualModel.SetActive (enable);

		freezeAirplane = !enable;

		if (!enable) {
			freezePosition = thisTrans.position;
			freezeRotation = thisTrans.rotation;
			propellerSound.sound.Stop ();
		} else {
			propellerSound.sound.Play ();
		}
	}

	void HandleGameFinished ()
	{
		isGameFinished = true;
	}

	/// <summary>
	/// Once all waypoints are visited the target becomes the landing marker and waypointsVisitedAll
	/// lets a touchdown finish the level; otherwise the target is the active waypoint's visual
	/// raised 20 units.
	/// </summary>
	void HandleWaypointVisited (Waypoint arg1, bool arg2)
	{
		if(WaypointManager.Instance.VisitedAll)
		{
			targetWaypoint = FlightManager.Instance.landingPlaceMarker.transform.position;
			waypointsVisitedAll = true;
		}
		else
		{
			targetWaypoint = WaypointManager.Instance.ActiveWaypoint.waypointVisualInstance.transform.position;
			targetWaypoint.y += 20;
		}
	}

	private void HandleBreakButtonPressedEvent (bool touchDown)
	{
		isBreaking = touchDown;
	}


	void HandleGameStarted ()
	{
		levelStartInAir = false;
		isGameStarted = true;
		// Clears the airborne hold and aims at the active waypoint's own transform, without the
		// 20-unit raise used later.
		targetWaypoint = WaypointManager.Instance.ActiveWaypoint.transform.position;
	}

	/// <summary>
	/// Only codes 1 and 2 are mapped; any other value leaves steeringType as it was.
	/// </summary>
	void HandleSteeringTypeChanged (int obj)
	{
		switch(obj)
		{
		case 1:
			steeringType = SteeringType.buttons;
			break;
		case 2:
			steeringType = SteeringType.tilt;
			break;
		}
	}

	void FixedUpdate()
	{
		// While frozen or paused the stored pose is written back every step and nothing else runs.
		if(freezeAirplane || GameManager.Instance.IsPaused)
		{
			thisTrans.position = freezePosition;
			thisTrans.rotation = freezeRotation;
			return;
		}

		// Records the latest pose so a later freeze or pause holds the plane where it was.
		freezePosition = thisTrans.position;
		freezeRotation = thisTrans.rotation;

		//	Set propeller audio.

		if(propellerSound.sound.isPlaying)
			propellerSound.sound.pitch = Mathf.Clamp(throttleVal * propellerSound.pitchMultiplier, propellerSound.pitchMin, propellerSound.pitchMax);


		altitude = Altitude;
		distanceFromToLandingPlace = Vector3.Distance(thisAirplane.transform.position, FlightManager.Instance.landingPlaceMarker.transform.position);
		//	Delta time.
		dt = Time.fixedDeltaTime;
		//	Current rotation.
		currRot = thisTrans.rotation.eulerAngles;

		speedRelativeToMax = relativeSpeed / speedMultiplierTemp;
        throttleVal = PlayerInput.Instance.Throttle;
		switch(steeringType)
		{
		case SteeringType.buttons:
			axisHorizontal = PlayerInput.Instance.CyclicLeftRight * -1;
			axisVertical = PlayerInput.Instance.CyclicUpDown;
			if(FlightManager.Instance.isInputModeInvert)
				axisVertical *= -1;
			break;
		case SteeringType.tilt:
			// Tilt is taken from the calibrated rest reading, doubled and clamped, so 0.3 from
			// rest gives 0.6 and 0.6 gives 1.2, clamped to 1.
			accel = Input.acceleration - FlightManager.Instance.accelerometerDefault;
			accel *= 2;
			accel.x = Mathf.Clamp(accel.x, -1f ,1f);
			accel.y = Mathf.Clamp(accel.y, -1f ,1f);
			axisHorizontal = accel.x * -1;
			axisVertical = accel.y;
			if(FlightManager.Instance.isInputModeInvert)
				axisVertical *= -1;

			useJoy = true;
			break;
		}

		if(isGameFinished)
		{
			useJoy = false;
		}

		// Above 2000 units the negative input, the one that lifts the nose for takeoff, is
		// dropped, so the plane stops climbing.
		if(axisVertical < 0 && altitude > 2000)
		{
			axisVertical = 0;
		}

		// Direction from camera to target that turns the compass needle.
		dirVector = targetWaypoint - airplaneCamera.transform.position;

		rot_arrow_north.z = Quaternion.FromToRotation(Vector3.forward, thisAirplane.transform.forward).eulerAngles.y;
		rot_arrow_compass.z = Quaternion.FromToRotation(dirVector, thisAirplane.transform.forward).eulerAngles.y;
		arrow_north.transform.rotation = Quaternion.Lerp(arrow_north.transform.rotation, Quaternion.Euler(rot_arrow_north), dt * 3);
		arrow_compass_rot_bone.transform.rotation = Quaternion.Lerp(arrow_compass_rot_bone.transform.rotation, Quaternion.Euler(rot_arrow_compass), dt * 3);

		// The needle sits at 360 at rest and sweeps 280 degrees at full speed; half speed gives
		// 220, and the clamp keeps it within 0..360.
		rot_speedMeter.z = 360 - speedRelativeToMax * 280;
		rot_speedMeter.z = Mathf.Clamp(rot_speedMeter.z, 0, 360);
		arrow_speedMeter.transform.localRotation = Quaternion.Lerp(arrow_speedMeter.transform.localRotation, Quaternion.Euler(rot_speedMeter), dt * 3);

		// Airborne hold before start: velocity is realigned to the nose, push eases toward 60% of
		// full force, rotation is pinned and relativeSpeed closes 20% of the gap to 70% each step.
		if(levelStartInAir && !isGameStarted)
		{
			vecVelocity = thisRigid.transform.forward.normalized * thisRigid.velocity.magnitude;
			thisRigid.velocity = vecVelocity;
			tempForce = Mathf.Lerp(tempForce, speedMultiplierTemp*0.6f, dt);
			thisRigid.AddForce(thisTrans.forward * tempForce);
			thisTrans.rotation = startRotation_airplane;
			throttleVal = 0.7f;

			speedTo = 0.7f * speedMultiplierTemp;
			relativeSpeed = Mathf.Lerp(relativeSpeed, speedTo, 0.2f);
		}

		// Respawn hold: position is the start point with no waypoints visited, else respPos;
		// facing is the target, respRot when out of fuel, or the start rotation, and speed is set
		// to zero when out of fuel or 80% otherwise.
		if(isRespawing)
		{
			useJoy = false;
			if(FlightManager.Instance.numberOfVisitedWaypoints == 0)
				thisTrans.position = startPosition_airplane;
			else
				thisTrans.position = respPos;

			if(airplaneVisualModel.activeSelf && FlightManager.Instance.numberOfVisitedWaypoints > 0 && !FlightManager.Instance.runOutOfFuel)
				thisTrans.LookAt(targetWaypoint);
			else if (FlightManager.Instance.runOutOfFuel)
				thisTrans.rotation = respRot;
			else
				thisTrans.rotation = startRotation_airplane;
			if(FlightManager.Instance.runOutOfFuel)
			{
				ResetRotVal();
				speedTo = 0;
				throttleVal = 0;
				speedRelativeToMax = 0.1f;
			}
			else
			{
				speedTo = speedMultiplierTemp * 0.8f;
				throttleVal = 1;
				speedRelativeToMax = 0.8f;
			}
			return;
		}



		// Three or more wheels mean on land; with exactly two, pitch input is dropped below
		// takeoffSpeed so the nose can't rise early.
		if(numOfWheelsOnLand >= 3)
		{
			planeIsOnLand = true;
		}
		else if(numOfWheelsOnLand == 2)
		{
			planeIsOnLand = true;
			if(speedRelativeToMax < takeoffSpeed)
			{
				axisVertical = 0;
			}
		}
		else
		{
			planeIsOnLand = false;
		}

		// Clears the contact count after lift-off so an old count does not keep the plane on land.
		if(altitude > 1)
			numOfWheelsOnLand = 0;


		//	Control type.
		switch(FlightManager.Instance.flightSimulatorType)
		{
			// Pro mode uses stick input whenever steering isn't joystick; with a joystick it
			// follows whether one is in use.
			case FlightSimulatorTypes.pro:
			{
				//	1. direction rot only, axisVertical and axisHorizontal - used for direction rotation;

				if(steeringType == SteeringType.joystick)
				{
					useJoy = FlightManager.Instance.joystickIsInUse;
				}
				else
				{
					useJoy = true;
				}

				break;
			}
			// Both axes inside 0.03 turn stick input off, which lets the auto-levelling branch
			// run.
			case FlightSimulatorTypes.casual2:
			{
				//	3. deadzone based. synchronous with not auto-levelling based controls
				if(Mathf.Abs(axisHorizontal) < 0.03f && Mathf.Abs(axisVertical) < 0.03f)
				{
					useJoy = false;
				}
				else
				{
					useJoy = true;
				}

				break;
			}
			default:
				break;
		}

		// Before the game starts no flight forces apply; on the ground, throttle above 0.1 starts
		// it, while an airborne start waits for the GameStarted event.
		if(!isGameStarted)
		{
			if(!levelStartInAir && PlayerInput.Instance.Throttle > 0.1f)
			{
				GameManager.Instance.StartGame();
				isGameStarted = true;
			}
			return;
		}


		// Applies when euler x is above 180 or below 10; the torque is 5 times speed, and pulling
		// back above takeoffSpeed divides it by -axisVertical * 70, so speed 0.5 with input -1
		// gives 2.5 / 70, about 0.036.
		if(numOfWheelsOnLand > 0 && airplaneHaveASingleBackWheel)
		{
			float rollAngle;
			rollAngle = thisTrans.rotation.eulerAngles.x;
			Vector3 backWheelTurner = Vector3.zero;
			if(rollAngle > 180 && rollAngle <= 360 || rollAngle < 10 && rollAngle >=0)
			{
				backWheelTurner = Vector3.right * 5 * speedRelativeToMax;
				if(axisVertical < 0)
				{
					if(speedRelativeToMax > takeoffSpeed)
						backWheelTurner /= (-axisVertical * 70);
				}
			} 
			thisRigid.AddRelativeTorque(backWheelTurner, ForceMode.VelocityChange);
		}

		//	Controls.
		if(planeIsOnLand)
		{
			// Pushing forward on the ground cancels steering.
			if(axisVertical > 0)
			{
				axisHorizontal = 0;
			}

			//	Reset horizontal rotation.
			hRot = 0;

			// The state chosen here sets the speed-change rate further down.
			if(speedTo > relativeSpeed)
				gameState = AirplaneState.onLandRespawnSpeedUp;
			else if(speedTo < relativeSpeed)
				gameState = AirplaneState.onLandRespawnSpeedDown;

			//	Turn on land.
			if(speedRelativeToMax < 0.01 || axisHorizontal == 0)
			{
				turnVal = Mathf.Lerp(turnVal, 0, dt * 0.5f);
			}
			else  if(axisHorizontal != 0)
			{
				if(speedRelativeToMax > takeoffSpeed + 0.2f && speedRelativeToMax != 0)
				{
					turnVal = Mathf.Lerp(turnVal, -axisHorizontal/speedRelativeToMax, dt * speedRelativeToMax/2);
				}
				else if(speedRelativeToMax != 0)
				{
					turnVal = Mathf.Lerp(turnVal, -axisHorizontal/speedRelativeToMax, dt * speedRelativeToMax/3);
				}
			}
			// The target turn is -axisHorizontal / speed, sharper when slow but reached at a
			// slower rate; at speed 0.5 with input 1 the target is -2, eased at dt / 6, then
			// clamped to -0.25.
			turnVal = Mathf.Clamp(turnVal, -0.25f, 0.25f);

			// The NaN check guards the division by speed above.
			if(speedRelativeToMax > 0.01f && turnVal != 0 && !float.IsNaN(turnVal))
			{
				thisTrans.Rotate(0, (float)turnVal, 0);
			}


			// Takeoff rotation: only pitch torque is kept, built from pull-back input once past
			// takeoffSpeed.
			if(speedRelativeToMax > takeoffSpeed && axisVertical < 0)
			{
				//	Remove horizontal and right/left torque.
				torque.y = 0;
				torque.z = 0;

				//	Up/Down torque.
				torque.x = Mathf.Lerp(torque.x, axisVertical * 10 * takeOffStrength, dt * 5);
				thisRigid.AddRelativeTorque(torque, ForceMode.VelocityChange);
			}
		}
		else
		{
			if(speedTo > relativeSpeed)
				gameState = AirplaneState.inAirSpeedUp;
			else if(speedTo < relativeSpeed)
				gameState = AirplaneState.inAirSpeedDown;

			//	Handle air controls.
			//	Calculate roll.
			if(currRot.z > 180)
			{
				// Folds euler z into a bank size, so 350 becomes 10.
				rollRotCheck = 360 - currRot.z;
			}
			else
			{
				rollRotCheck = currRot.z;
			}

			//	Plus/minus 360 degrees.
			if(currRot.z > 360)
			{
				currRot.z = currRot.z % 360;
			}

			Debug.Log("SteeringSensitivity: " + SteeringSensitivity);

			//	Controls.
			if(useJoy)
			{				
				switch(FlightManager.Instance.flightSimulatorType)
				{
					case FlightSimulatorTypes.pro:
					{
						if(altitude > 15)
						{
							// Pro mode eases torque toward the stick; the rates fall with altitude
							// and are divided by the sensitivity, so higher sensitivity values
							// respond more slowly.
							torque.x = Mathf.Lerp(torque.x, axisVertical * pitchAxisSpeedPRO, dt * 15 / SteeringSensitivity);
							torque.z = Mathf.Lerp(torque.z, axisHorizontal * rollAxisSpeedPRO, dt * 20 / SteeringSensitivity);
						}
						else if (altitude > 5)
						{							
							torque.x = Mathf.Lerp(torque.x, axisVertical * pitchAxisSpeedPRO, dt * 10 / SteeringSensitivity);
							torque.z = Mathf.Lerp(torque.z, axisHorizontal * rollAxisSpeedPRO, dt * 10 / SteeringSensitivity);
						}
						else
						{
							torque.x = Mathf.Lerp(torque.x, axisVertical * pitchAxisSpeedPRO * 0.7f, dt * 5 / SteeringSensitivity);
							torque.z = Mathf.Lerp(torque.z, axisHorizontal * rollAxisSpeedPRO * 0.7f, dt * 5 / SteeringSensitivity);
						}
						break;
					}
					case FlightSimulatorTypes.casual1:
					{
						// Casual1 eases bank and pitch targets up to 90 degrees and rotates toward
						// them while keeping the current heading.
						hRot = Mathf.Lerp(hRot, axisHorizontal*90, dt*10 / SteeringSensitivity);
						vRot = Mathf.Lerp(vRot, axisVertical*90, dt*0.5f / SteeringSensitivity);

						rotateTo = Quaternion.Euler(vRot, thisTrans.rotation.eulerAngles.y, hRot);
						if(rotateTo != thisTrans.rotation)
						{
							thisTrans.rotation = Quaternion.Lerp(thisTrans.rotation, rotateTo, dt);
						}
						break;
					}
					case FlightSimulatorTypes.casual2:
					{
						// The bank target grows with the current bank: 60 degrees per unit of
						// input under 20 degrees, up to 90 beyond 60.
						if(currRot.z < 20 || currRot.z > 340)
						{
							hRot = Mathf.Lerp(hRot, axisHorizontal * 60, dt*10 / SteeringSensitivity);
						}
						else if(currRot.z < 40 || currRot.z > 320)
						{
							hRot = Mathf.Lerp(hRot, axisHorizontal * 70, dt*10 / SteeringSensitivity);
						}
						else if(currRot.z < 60 || currRot.z > 300)
						{
							hRot = Mathf.Lerp(hRot, axisHorizontal * 80, dt*10 / SteeringSensitivity);
						}
						else
						{
							hRot = Mathf.Lerp(hRot, axisHorizontal * 90, dt*10 / SteeringSensitivity);
						}

						// Pitch range widens with height, from 30 degrees below 5 units to 80
						// above 20, where centred input still aims at -8.
						if(altitude < 5)
							vRot = Mathf.Lerp(vRot, axisVertical * 30, dt*0.5f / SteeringSensitivity);
						else if(altitude < 15)
							vRot = Mathf.Lerp(vRot, axisVertical * 50, dt*0.5f / SteeringSensitivity);
						else if(altitude < 20)
							vRot = Mathf.Lerp(vRot, axisVertical * 65, dt*0.5f / SteeringSensitivity);
						else
							vRot = Mathf.Lerp(vRot, axisVertical * 80 - 8, dt*0.5f / SteeringSensitivity);
						
						// Small residues snap to zero so the target settles exactly level.
						if(Mathf.Abs(hRot) < 0.1f)
						{
							hRot = 0;
						}

						if(Mathf.Abs(vRot) < 0.1f)
						{
							vRot = 0;
						}

						rotateTo = Quaternion.Euler(vRot, thisTrans.rotation.eulerAngles.y, hRot);

						// Casual2 steers by setting rotation, so leftover torque decays.
						torque = Vector3.Lerp(torque, Vector3.zero, dt*20);
						if(rotateTo != thisTrans.rotation && !planeIsOnLand)
						{
							thisTrans.rotation = Quaternion.Lerp(thisTrans.rotation, rotateTo, dt);
						}
						break;
					}	
				}
			}
			else
			{
				// Without input, roll and then pitch are eased out by two lerps; vRot takes the
				// current signed pitch, so euler x 350 becomes -10 and control resumes from the
				// current attitude.
				hRot = Mathf.Lerp(hRot, 0, dt * 10 / SteeringSensitivity);


				if(currRot.x > 180)
				{
					vRot = -(360 - currRot.x);
				}
				else
				{
					vRot = currRot.x;
				}

				thisTrans.rotation = Quaternion.Lerp(thisTrans.rotation, Quaternion.Euler(currRot.x, currRot.y, 0), dt * 0.8f);
				thisTrans.rotation = Quaternion.Lerp(thisTrans.rotation, Quaternion.Euler(0, currRot.y, currRot.z), dt * 0.3f);

				torque = Vector3.Lerp(torque, Vector3.zero, dt*20);
			}

			//	Force applying.
				if(!freeRotation)
				{
					// Past 70% of the pitch limit, torque that would pitch further is eased to
					// zero; with 90 this covers 63..297.
					if(currRot.x < 360 - maxPitchRotationAngle*0.7f && currRot.x > maxPitchRotationAngle*0.7f)
					{
						if(axisVertical > 0 && currRot.x < 180)
							torque.x = Mathf.Lerp(torque.x, 0, dt * 30);
						else if(axisVertical < 0 && currRot.x > 180)
							torque.x = Mathf.Lerp(torque.x, 0, dt * 30);
					}

					if(currRot.z < 360 - maxRollRotationAngle*0.7f && currRot.z > maxRollRotationAngle*0.7f)
					{
						if(axisHorizontal > 0 && currRot.z < 180)
						{
							torque.z = 0;
						}
						else if(axisHorizontal < 0 && currRot.z > 180)
						{
							torque.z = 0;

						}
					}
				
				}	
				//	Roll rotation effecting.
				if(FlightManager.Instance.flightSimulatorType == FlightSimulatorTypes.pro)
				{
					// A bank over 2.2 degrees adds world yaw proportional to it: 0.01 per degree
					// in pro, 0.03 otherwise, so 30 degrees gives 0.3 or 0.9 times
					// yawRotationSpeed.
					if(rollRotCheck < 2.2f)
					{
						torque2.y = Mathf.Lerp(torque2.y, 0, dt * 10);
					}
					else if(currRot.z > 180)
					{
						torque2.y = Mathf.Lerp(torque2.y, rollRotCheck * 0.01f * yawRotationSpeed, dt * 5);
					}
					else
					{
						torque2.y = Mathf.Lerp(torque2.y, rollRotCheck * -0.01f * yawRotationSpeed, dt * 5);
					}

					// Only pro applies stick torque here; the casual modes rotate the transform
					// directly.
					thisRigid.AddRelativeTorque(torque, ForceMode.VelocityChange);
				}
				else
				{
					if(rollRotCheck < 2.2f)
					{
						torque2.y = Mathf.Lerp(torque2.y, 0, dt * 10);
					}
					else if(currRot.z > 180)
					{
						torque2.y = Mathf.Lerp(torque2.y, rollRotCheck * 0.03f * yawRotationSpeed, dt * 5);
					}
					else
					{
						torque2.y = Mathf.Lerp(torque2.y, rollRotCheck * -0.03f * yawRotationSpeed, dt * 5);
					}
				}
				thisRigid.AddTorque(torque2, ForceMode.VelocityChange);

				//	Air animation as ground effect.
				if(speedRelativeToMax < 0.5f && !planeIsOnLand && altitude > 0.3f)
				{
					// Below half speed the plane is pushed down inversely to speed, clamped at
					// 0.1, so speed 0.25 above 5 units aims at 80 down; lower, it doubles. Between
					// 0.5 and 10 units at higher speed, it gets 30 times speed up.
					if(altitude > 5)
						additionalForce = Vector3.Lerp(additionalForce, Vector3.down*20/Mathf.Clamp(speedRelativeToMax, 0.1f, 1), dt*0.5f);
					else
						additionalForce = Vector3.Lerp(additionalForce, Vector3.down*40/Mathf.Clamp(speedRelativeToMax, 0.1f, 1), dt*0.5f);
				}
				else if(altitude < 10 && !planeIsOnLand && altitude > 0.5f)
				{
					additionalForce = Vector3.Lerp(additionalForce, Vector3.up*30*speedRelativeToMax, dt);
				}
				else
				{
					additionalForce = Vector3.Lerp(additionalForce, Vector3.zero, dt*10);
				}


				thisRigid.AddForce(additionalForce, ForceMode.VelocityChange);
		}

		//	Acceleration and deceleration by throttle.
		switch(gameState)
		{
			// Easing rates: 0.15 slowing in air, 0.1 speeding up, full dt braking on the ground
			// and 0.4 coasting there.
			case AirplaneState.inAirSpeedDown:
			{
				time1 = dt * 0.15f;
				break;
			}
			case AirplaneState.inAirSpeedUp:
			{
				time1 = dt * 0.1f;
				break;
			}
			case AirplaneState.onLandRespawnSpeedDown:
			{
				if(isBreaking)
				{
					time1 = dt;
				}
				else
				{
					time1 = dt * 0.4f;
				}

				break;
			}
			case AirplaneState.onLandRespawnSpeedUp:
			{
				time1 = dt*0.1f;
				break;
			}
		}
		// In the air speed never aims below a third of full, so zero throttle gives about 166667.
		speedTo = throttleVal * speedMultiplierTemp;
		if(!planeIsOnLand)
		{
			speedTo = Mathf.Clamp(speedTo, speedMultiplierTemp/3f, speedMultiplierTemp);
		}
		relativeSpeed = Mathf.Lerp(relativeSpeed, speedTo, time1);

		//	Airplane force.
		forceAirPlane = thisAirplane.transform.forward * relativeSpeed;
		// On the ground, idle below 10% speed with throttle under 0.1, the push is removed so the
		// plane stays put.
		if(speedRelativeToMax < 0.1f && throttleVal < 0.1f)
		{
			forceAirPlane = Vector3.zero;
		}
		thisRigid.AddForce(forceAirPlane);
		// Velocity keeps its size but is turned along the nose, so the plane travels where it
		// points; a kinematic body is left alone.
		vecVelocity = thisRigid.transform.forward.normalized * thisRigid.velocity.magnitude;
		if(!thisRigid.isKinematic)
		{
			thisRigid.velocity = vecVelocity;
		}
		if(planeIsOnLand && waypointsVisitedAll)
		{
			FlightManager.Instance.FinishLevelWithSuccess();
		}
	}

	/// <summary>
	/// Casts straight down from rayPoint against altitudeCheckLayers and returns the hit distance
	/// minus rayPoint's local height, or 0 with no hit.
	/// </summary>
	private float Altitude
	{
		get
		{
			RaycastHit hit;
			Ray landingRay = new Ray(rayPoint.transform.position, Vector3.down);

			if(Physics.Raycast(landingRay, out hit, Mathf.Infinity, altitudeCheckLayers))
			{
				return hit.distance - rayPoint.transform.localPosition.y;
			}

			return 0;
		}
	}	

	#region implemented abstract members of Vehicle

	/// <summary>
	/// Good contacts add to numOfWheelsOnLand; an explosion hides and freezes the plane, then hands
	/// the collision to OnVehicleCollision.
	/// </summary>
	public override void OnCollisionEnter(Collision coll)
	{
		bool explode = false;
		foreach(ContactPoint contactPoint in coll.contacts)
		{
			// Each contact must be a wheel on a landing area at or below maxLandingSpeed. Any bad
			// contact stops the check and explodes the plane.
			if(isWheelTouchingTheGround(contactPoint) && speedRelativeToMax <= maxLandingSpeed )
			{
				numOfWheelsOnLand++;
				explode = false;
			}
			else
			{
				explode = true;
				break;
			}
		}
		if(explode)
		{

			ManageAirplaneVisual (false);
			OnVehicleCollision (coll);

		}
	}

	//	Checks whether collides with wheels and a road.
	private bool isWheelTouchingTheGround(ContactPoint contactPoint)
	{
		// Each check shifts the layer index into a bit and tests it against the layer mask; a
		// wheel on one collider and landing area on the other is needed.
		_wheelsCheck = (((1 << contactPoint.thisCollider.gameObject.layer) & FlightManager.Instance.wheelsLayer) == 0 ? false : true);
		_roadCheck = (((1 << contactPoint.otherCollider.gameObject.layer) & FlightManager.Instance.landingAreaLayer) == 0 ? false : true);

		//	Do another check.
		//	Sometimes roads can be on other side of collision.
		if(!_roadCheck)
		{
			// This second pass replaces both results with the colliders' roles swapped.
			_wheelsCheck = (((1 << contactPoint.otherCollider.gameObject.layer) & FlightManager.Instance.wheelsLayer) == 0 ? false : true);
			_roadCheck = (((1 << contactPoint.thisCollider.gameObject.layer) & FlightManager.Instance.landingAreaLayer) == 0 ? false : true);
		}

		if(_wheelsCheck && _roadCheck)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Sets the count to this road collision's contact count.
	/// </summary>
	void OnCollisionExit (Collision coll)
	{
		if(coll.gameObject.layer == roadLayer)
		{
			numOfWheelsOnLand = coll.contacts.Length;
		}
	}

	void OnCollisionStay (Collision coll)
	{
		if(coll.gameObject.layer == roadLayer)
		{
			numOfWheelsOnLand = coll.contacts.Length;
		}
	}

	/// <summary>
	/// Stores value^8, so 1.1 becomes about 2.14 and 0.9 about 0.43, widening small setting changes
	/// into large differences in steering rate.
	/// </summary>
	public override float SteeringSensitivity {
		get {
			return _steeringSensitivity;
		}
		set {
			Debug.Log("------------ set va; " + value);
			base.SteeringSensitivity = value;
			_steeringSensitivity = Mathf.Pow(value, 8f);
		}
	}

	#endregion

	/// <summary>
	/// Clears steering accumulators, the shared axes and the speed rate so a respawn starts without
	/// leftover input.
	/// </summary>
	public void ResetRotVal()
	{
		forceAirPlane = Vector3.zero;
		vRot = 0;
		hRot = 0;
		axisVertical = 0;
		axisHorizontal = 0;
		torque = Vector3.zero;
		torque2 = Vector3.zero;
		time1 = 0;
	}
	
	/// <summary>
	/// Ends the respawn hold and restores whether the saved snapshot was on land.
	/// </summary>
	public void GoAfterRespawn()
	{
		ResetRotVal();
		isRespawing = false;
		planeIsOnLand = onLandRespawn;
	}

	/// <summary>
	/// Returns one reused instance, so each read overwrites the last; airplanePos holds the current
	/// target, not the plane's position.
	/// </summary>
	public AirplaneData GetAirplaneData
	{
		get
		{
			getAirplaneData.airplanePos = targetWaypoint;
			getAirplaneData.airplaneRot = thisTrans.rotation;
			getAirplaneData.wasOnLand = planeIsOnLand;
			return getAirplaneData;
		}
	}
	
	/// <summary>
	/// With fuel left the plane is placed at its local origin when no waypoints are visited, else
	/// at the saved point, raised to 35 if it was low or on land, facing the target; speed starts
	/// near 77% of full.
	/// </summary>
	public void AnotherGo_airplane(AirplaneData savedData)
	{
		if(!FlightManager.Instance.runOutOfFuel)
		{
			ResetRotVal();
			if(FlightManager.Instance.numberOfVisitedWaypoints == 0)
			{
				thisTrans.localPosition = Vector3.zero;
				thisTrans.rotation = savedData.airplaneRot;
			}
			else
			{
				if(savedData.airplanePos.y < 10 || savedData.wasOnLand)
				{
					savedData.airplanePos.y = 35;
					thisTrans.position = savedData.airplanePos;
				}
				else
				{
					thisTrans.position = savedData.airplanePos;
				}

				thisTrans.LookAt(targetWaypoint);
			}
			respPos = savedData.airplanePos;
			onLandRespawn = savedData.wasOnLand;
			planeIsOnLand = onLandRespawn;
			throttleVal = 1;
			speedTo = speedMultiplierTemp / 1.3f;
			relativeSpeed = speedMultiplierTemp / 1.3f;
		}
		// Set in every case, so FixedUpdate holds the pose until GoAfterRespawn runs.
		isRespawing = true;
	}
}
