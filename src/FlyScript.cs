/*
 * Flies the player airplane on each physics step. It reads stick and throttle from PlayerInput,
 * eases pitch and roll toward input-scaled target angles, yaws through rigidbody torque, and
 * pushes the body forward with a force that follows throttle through a smoothed relativeSpeed.
 * Each step also picks one of four AirPlaneState values, from ground contact and whether the speed
 * target is above or below relativeSpeed; that state sets how fast speed changes and whether the
 * plane sinks. Collision callbacks keep planeIsOnLand, which switches the rigidbody constraints
 * and the ground steering branch. Static entry points let other scripts test a collision for a
 * crash, which hides the plane, and start braking, which raises breakButtonEvent.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using ParkingGame.Waypoints;
using ParkingGame.Gameplay;

/// <summary>
/// Takes no arguments; subscribers only learn that braking began.
/// </summary>
public delegate void BreakButtonHandler();

public class FlyScript : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by Instance through a scene search, so the first lookup costs a
    /// FindObjectOfType call.
    /// </summary>
    static private FlyScript instance;

    public AudioClip AudioNormal;
    public AudioClip AudioAB;

    /// <summary>
    /// Set while a road-layer collider is touching. Any collision exit clears it, even one from a
    /// non-road object.
    /// </summary>
    public bool planeIsOnLand = false;
    /// <summary>
    /// Recomputed in every FixedUpdate from planeIsOnLand and the sign of speedTo minus
    /// relativeSpeed. If the two are equal, the previous state stays.
    /// </summary>
    public AirPlaneState gameState = AirPlaneState.onLandSpeedUp;

    private float hAxisRotZ;
    private float vAxisRotX;
    private float worldVelocity;
    private float torque;
    private exSpriteFont speedIndicator;
    private exSpriteFont altitudeIndicator;
    private float relativeSpeed;
    /// <summary>
    /// True in a step only when either stick axis exceeds 0.05 in magnitude, which acts as a dead
    /// zone.
    /// </summary>
    public static bool useJoy;
    private float dt;
    private float speedTo;
    private float steeringSensitivity = 1;
    private Vector3 forceAirPlane = Vector3.zero;
    /// <summary>
    /// Scales throttle into the speed target. At full throttle speedTo is 2,000,000. With maxSpeed
    /// 3, a relativeSpeed at that value gives a force of 3 × 2,000,000 × 0.3 = 1,800,000 along the
    /// nose.
    /// </summary>
    private float speedMultiple = 2000000;
    public int maxSpeed = 3;
    public int roadLayer = 9;
    private GameObject arrowPP;
    private Transform targetWaypoint;
    /// <summary>
    /// vRot and hRot are the target pitch and roll in signed degrees, which can be negative.
    /// RotateTowards steers the real attitude toward them.
    /// </summary>
    private float vRot;
    private float hRot;
    /// <summary>
    /// Extra pitch added to the vRot target during slow descent. It eases toward altitude-dependent
    /// values and decays back to zero otherwise.
    /// </summary>
    private float vChange;
    /// <summary>
    /// time2 and time3 are smoothed gaps between the target and actual roll and pitch. They serve
    /// as RotateTowards step sizes, so larger errors turn faster.
    /// </summary>
    private float time2;
    private float time3;
    /// <summary>
    /// Pitch angle that eases toward 3 degrees while the stick is released and the plane is slow in
    /// the air. Any stick input resets it to 0.
    /// </summary>
    private float goBackXtime;
    private float turnVal;
    /// <summary>
    /// Set only by breakAirplane. Once set, it drives the faster braking blend and pins the body
    /// when thrust reaches zero.
    /// </summary>
    private bool isBreaking;
    public static bool wingTrails = false;
    public static float throttleVal;
    public GameObject explosion;
    /// <summary>
    /// Twice the local forward velocity, not the full speed. A forward component of 50 gives 100 on
    /// the HUD and in the 120, 170 and 180 thresholds.
    /// </summary>
    public static float speedAirPlane;

    //centr of mass
    public GameObject centerOfMass;

    /// <summary>
    /// The plane's starting height, read once in Start.
    /// </summary>
    public static float airPortHeight;

    public static FlyScript Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(FlyScript)) as FlyScript;
            }

            return instance;
        }
    }

    #region EVENTS
    public static event BreakButtonHandler breakButtonEvent;
    protected void OnBreakButtonEvent()
    {
        if (breakButtonEvent != null)
        {
            breakButtonEvent();
        }
    }
    #endregion

    /// <summary>
    /// Places the center of mass at the marker's local position and sets a fixed inertia tensor.
    /// Together these make rotational response independent of the collider shapes Unity would
    /// otherwise derive it from.
    /// </summary>
    void Awake()
    {
        gameObject.GetComponent<Rigidbody>().centerOfMass = centerOfMass.transform.localPosition;

        this.GetComponent<Rigidbody>().inertiaTensorRotation = Quaternion.identity;
        this.GetComponent<Rigidbody>().inertiaTensor = new Vector3 (50000.0f,20000.0f,30000.0f);

      }

    /// <summary>
    /// Subscribes to waypoint and game events here. The named HUD objects and ArrowPP must exist in
    /// the scene, since their components are used every step without checks.
    /// </summary>
    void Start()
    {
        airPortHeight = gameObject.transform.position.y;
        targetWaypoint = WaypointManager.Instance.ActiveWaypoint.transform;

        arrowPP = GameObject.Find("ArrowPP");
        gameState = AirPlaneState.onLandSpeedUp;

        GameObject speedIndicatorObject = GameObject.Find("_PPSpeedIndicator");
        speedIndicator = speedIndicatorObject.GetComponent<exSpriteFont>();

        GameObject altitudeIndicatorObject = GameObject.Find("_PPAltitudeIndicator");
        altitudeIndicator = altitudeIndicatorObject.GetComponent<exSpriteFont>();

        WaypointManager.Instance.WaypointVisited += HandleWaypointVisited;

        GameManager.Instance.EndGameAnimationStarted += HandleAnimationStarted;
        GameManager.Instance.GameStarted += HandleGameStarted;
        GameManager.Instance.GameFinished += HandleGameFinished;
        // The plane starts pinned in position with X and Z rotation frozen. FixedUpdate loosens
        // these once throttle or speed rises.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
    }

    void OnDestroy()
    {
        // The managers may already be destroyed during scene teardown, so each unsubscribe is
        // guarded.
        if (WaypointManager.Instance != null)
        {
            WaypointManager.Instance.WaypointVisited -= HandleWaypointVisited;
        }

        if (GameManager.Instance != null)
        {
            GameManager.Instance.EndGameAnimationStarted -= HandleAnimationStarted;
            GameManager.Instance.GameStarted -= HandleGameStarted;
            GameManager.Instance.GameFinished -= HandleGameFinished;
        }
    }

    private void HandleGameFinished()
    {

    }

    private void HandleGameStarted()
    {
        MessageDisplayManager.Instance.DisplayMessage("For landing your speed \nmust be below 170 km/h");
    }

    private void HandleAnimationStarted()
    {

    }

    /// <summary>
    /// Retargets the compass to the next active waypoint. Visiting index 0 retracts the gear;
    /// visiting the last index extends it and shows the landing warning.
    /// </summary>
    void HandleWaypointVisited(Waypoint waypoint, bool obj2)
    {
        if (WaypointManager.Instance.ActiveWaypoint != null)
        {
            targetWaypoint = WaypointManager.Instance.ActiveWaypoint.transform;
        }
        if(waypoint.index == 0)
        {
            LandingGearAnimation.ShowHideLandingGear(LandingGearState.isHide);
        }
        else if(waypoint.index == WaypointManager.Instance.Count-1)
        {
            LandingGearAnimation.ShowHideLandingGear(LandingGearState.isShow);
            MessageDisplayManager.Instance.DisplayMessage("LANDING", MessageStyle.Warning);
        }
        
    }

    /// <summary>
    /// Runs in a fixed order: compass, input, constraints, speed, state, attitude, thrust, HUD, and
    /// finally the velocity realignment. The dt field is first the physics step and is later reused
    /// as the speed blend rate.
    /// </summary>
    void FixedUpdate()
    {
        //for compass
        var relativePoint = targetWaypoint.position - transform.position;
        var rotation = Quaternion.LookRotation(relativePoint);
        arrowPP.transform.rotation = rotation;

        dt = Time.fixedDeltaTime;
        throttleVal = PlayerInput.Instance.Throttle;

        // The brake button appears only on the ground after every waypoint has been visited.
        if (planeIsOnLand == true)
        {
            if(WaypointManager.Instance.VisitedAll)
            {
                BreakButton.Show();
            }
        }

        // The constraint checks use speedAirPlane from the previous step, since the new value is
        // computed further down. Near standstill with throttle at most 0.01, or once braking has
        // driven force to zero, the body is pinned. On the ground only X and Z rotation are
        // frozen. In the air everything is free.
        if ((speedAirPlane < 3 && throttleVal <= 0.01f) || (isBreaking && forceAirPlane == Vector3.zero))
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
 
        }
        else if (planeIsOnLand)
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

        }
        else
        {
            if (GetComponent<Rigidbody>().constraints != RigidbodyConstraints.None)
            {
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            }
        }


        // Roll input is inverted, so later positive hAxisRotZ values correspond to negative
        // CyclicLeftRight.
        hAxisRotZ = PlayerInput.Instance.CyclicLeftRight * -1;
        vAxisRotX = PlayerInput.Instance.CyclicUpDown;

        //calculate speed
        Vector3 localVelocityAirPlane = transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity);
        // Only the forward component counts, so sliding sideways or falling does not raise the
        // displayed speed.
        speedAirPlane = Mathf.Abs(localVelocityAirPlane.z * 2);

        worldVelocity = Mathf.Abs(GetComponent<Rigidbody>().velocity.magnitude);

        //check if input preasses
        if (Mathf.Abs(PlayerInput.Instance.CyclicUpDown) > 0.05f || Mathf.Abs(PlayerInput.Instance.CyclicLeftRight) > 0.05f)
        {
            useJoy = true;
        }
        else
        {
            useJoy = false;
        }

        // Compares the new target against the speed reached last step. If the target is higher the
        // state is a speed-up state, if lower a slow-down state.
        if (planeIsOnLand == true)
        {
            if (speedTo > relativeSpeed )
            {
                gameState = AirPlaneState.onLandSpeedUp;
            }
            else if (speedTo < relativeSpeed )
            {
                gameState = AirPlaneState.onLandSpeedDown;
            }
        }
        else
        {
            if (speedTo > relativeSpeed )
            {
                gameState = AirPlaneState.inAirSpeedUp;
            }
            else if (speedTo < relativeSpeed)
            {
                gameState = AirPlaneState.inAirSpeedDown;
            }
        }

        //rotate
       
        //if joy has input
        if (useJoy == true)
        {
            //if aircraft contact  with ground
            if(speedAirPlane < 3)
            {
                hAxisRotZ = 0;
            }

            // On the ground up to speed 120 the pitch target is forced to 0, so the nose cannot
            // rise before takeoff speed.
            if (speedAirPlane <= 120 && planeIsOnLand == true)
            {
                vRot = 0;
            }
            else
            {
                if(speedAirPlane < 180 )
                {
                    //if we are in arirport
                    if(gameState == AirPlaneState.onLandSpeedUp || gameState == AirPlaneState.onLandSpeedDown)
                    {
                        vRot = Mathf.Lerp(vRot, vAxisRotX * 25+vChange, dt * steeringSensitivity/3);
                        hRot = Mathf.Lerp(hRot, hAxisRotZ * 39, dt * steeringSensitivity/1.5f);
                    }
                    else
                    {
                        vRot = Mathf.Lerp(vRot, vAxisRotX * 25+vChange, dt * steeringSensitivity);
                        hRot = Mathf.Lerp(hRot, hAxisRotZ * 39, dt * steeringSensitivity);
                    }
                }
                else
                {
                    vRot = Mathf.Lerp(vRot, vAxisRotX * 25+vChange, dt * steeringSensitivity);
                    hRot = Mathf.Lerp(hRot, hAxisRotZ * 39, dt * steeringSensitivity);
                }
            }
            
            
            // In slow descent the pitch target is pulled up toward at least 3. vChange eases to 1
            // below height 3, to 3 below 15, and otherwise slowly toward the stick's pitch
            // magnitude.
            if(speedAirPlane < 180 && gameState == AirPlaneState.inAirSpeedDown)
            {
                if(vRot< 3)
                {
                    vRot = Mathf.Lerp(vRot, 3f, dt * steeringSensitivity);
                }

                if (transform.position.y < 3)
                {
                    vChange = Mathf.Lerp(vChange, 1, dt * 5);
                }
                else if (transform.position.y < 15)
                {
                    vChange = Mathf.Lerp(vChange, 3, dt * 5);
                }
                else
                {
                    vChange = Mathf.Lerp(vChange, Mathf.Abs(vAxisRotX * 25), dt * 0.5f);
                }
            }
            else
            {
                vChange = Mathf.Lerp(vChange, 0, dt * 0.1f);
            }
            

            // Ground steering: pitch moves toward 0.8 × vRot at 10 degrees per second. The yaw
            // value creeps 0.5% per step toward roll input and turns the plane about the down axis
            // by turnVal × 0.02 degrees per step.
            if (planeIsOnLand == true && speedAirPlane > 1)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(vRot*0.8f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z), dt * 10);
                turnVal = Mathf.Lerp(turnVal, hAxisRotZ, 0.005f);
                transform.Rotate(Vector3.down, turnVal * 0.02f);
            }
            else
            {
                if(speedAirPlane > 1)
                {
                    // eulerAngles.x runs from 0 to 360, so angles above 180 are shifted to
                    // negative before comparing with signed vRot. For example, x = 350 becomes
                    // −10, and against vRot 5 the gap is 15.
                    if (transform.rotation.eulerAngles.x > 180 && transform.rotation.eulerAngles.x < 360)
                    {
                        time3 = Mathf.Lerp(time3, Mathf.Abs(vRot - (transform.rotation.eulerAngles.x - 360)), dt);
                    }
                    else
                    {
                        time3 = Mathf.Lerp(time3, Mathf.Abs(vRot - transform.rotation.eulerAngles.x), dt);
                    }

                    // The step is time3 × 0.8 degrees, so a 15-degree gap eventually allows about
                    // 12 degrees per step, once time3 has caught up.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(vRot, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z), time3 * 0.8f);

                    if (transform.rotation.eulerAngles.z > 180 && transform.rotation.eulerAngles.z < 360)
                    {
                        time2 = Mathf.Lerp(time2, Mathf.Abs(hRot - (transform.rotation.eulerAngles.z - 360)), dt);
                    }
                    else
                    {
                        time2 = Mathf.Lerp(time2, Mathf.Abs(hRot - transform.rotation.eulerAngles.z), dt);
                    }

                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, hRot), time2);

                    // AddTorque yaws about world Y, and only while the bank lies on the same side
                    // as the roll input. The eased torque must also already have the matching
                    // sign, so after a stick reversal no torque is applied until it crosses zero.
                    if (hAxisRotZ > 0)
                    {
                        if (transform.rotation.eulerAngles.z < 180)
                        {
                            if (transform.rotation.eulerAngles.z > 0)
                            {
                                torque = Mathf.Lerp(torque, hAxisRotZ * -20000, dt * 5);
                                if (hAxisRotZ != 0 && torque <= 0)
                                {
                                    GetComponent<Rigidbody>().AddTorque(0, torque, 0);
                                }
                            }
                        }
                    }

                    if (hAxisRotZ < 0)
                    {

                        if (transform.rotation.eulerAngles.z > 180)
                        {
                            if (transform.rotation.eulerAngles.z < 360)
                            {
                                torque = Mathf.Lerp(torque, hAxisRotZ * -20000, dt * 5);

                                if (hAxisRotZ != 0 && torque >= 0)
                                {
                                    GetComponent<Rigidbody>().AddTorque(0, torque, 0);
                                }
                            }
                        }
                    }
                }
            }
            
            // Any stick input restarts the release-leveling pitch from 0.
            goBackXtime = 0;
        }
        else
        {
            // With the stick released, the yaw state is cleared. In the air, below 180 the nose
            // eases toward a slight goBackXtime pitch and above 180 toward level; roll returns to
            // 0 at 9 degrees per second.
            turnVal = 0;
            torque = 0;


           
            if (speedAirPlane < 180 && !planeIsOnLand)
            {
                goBackXtime = Mathf.Lerp(goBackXtime, 3f, dt * 0.1f);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(goBackXtime, transform.rotation.eulerAngles.y, 0), dt * 9);

            }
            else if (!planeIsOnLand)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), dt * 9);

            }
            

            // vRot and hRot are resynced to the current signed angles, so when input returns the
            // targets start from the actual attitude instead of jumping. For example, z = 340
            // gives hRot −20.
            if (transform.rotation.eulerAngles.z > 180)
            {
                hRot = -1 * (360 - transform.rotation.eulerAngles.z);
            }
            else
            {
                hRot = transform.rotation.eulerAngles.z;
            }

            if (transform.rotation.eulerAngles.x > 180)
            {
                vRot = -1 * (360 - transform.rotation.eulerAngles.x);
            }
            else
            {
                vRot = transform.rotation.eulerAngles.x;
            }
        }

        //change speed and gravity
        dt = (Time.fixedDeltaTime * 0.1f);

        // With a 0.02 step, normal blending closes 0.2% of the speed gap per step. Speeding up on
        // the ground closes 0.1%, and braking closes 10%.
        switch (gameState)
        {

            case AirPlaneState.inAirSpeedDown:
                if (throttleVal < 0.25f)
                {
                    // In the air the slow-down target never falls below a quarter throttle, which
                    // keeps some thrust while descending.
                    speedTo = speedMultiple * 0.25f;
                }
                else
                {
                    speedTo = throttleVal * speedMultiple;
                }
                dt = (Time.fixedDeltaTime * 0.1f);
                break;

            case AirPlaneState.inAirSpeedUp:
                speedTo = throttleVal * speedMultiple;
                break;

            case AirPlaneState.onLandSpeedDown:
                // On the ground with idle throttle and no braking, the target is 1% of the
                // multiplier, so the plane keeps rolling slowly. While braking, the target follows
                // throttle, which is 0 when released.
                if(throttleVal < 0.1f && !isBreaking)
                {
                    speedTo = speedMultiple * 0.01f;
                }
                else
                {
                    speedTo = throttleVal * speedMultiple;
                }
                
                if(isBreaking)
                {
                    dt = (Time.fixedDeltaTime * 5);
                }
                else
                {
                    dt = (Time.fixedDeltaTime * 0.1f); 
                }
                break;

            case AirPlaneState.onLandSpeedUp:
                dt = (Time.fixedDeltaTime * 0.05f);
                speedTo = throttleVal * speedMultiple;

                break;
        }

        if (gameState == AirPlaneState.inAirSpeedDown)
        {
            // Sinking is applied by moving the transform down 0.1 units each step, outside the
            // physics forces.
            transform.position = transform.position + (Vector3.down * 0.1f);
        }

        relativeSpeed = Mathf.Lerp(relativeSpeed, speedTo, dt);
        forceAirPlane = transform.forward * maxSpeed * relativeSpeed * 0.3f;

        GetComponent<Rigidbody>().AddForce(forceAirPlane, ForceMode.Force);
        speedIndicator.text = "SPEED: " + ((int)speedAirPlane).ToString();
        altitudeIndicator.text = "ALTITUDE: " + ((int)transform.position.y).ToString();

        //if it is speed up
        if (Mathf.Abs(hAxisRotZ) > 0.8f && transform.position.y > 150 && worldVelocity > 138)
        {
            wingTrails = true;
        }
        else
        {
            wingTrails = false;
        }
        // Velocity is redirected along the nose with its magnitude kept, so the plane never slides
        // sideways and always flies where it points.
        GetComponent<Rigidbody>().velocity = transform.forward.normalized * GetComponent<Rigidbody>().velocity.magnitude;
    }

    void OnCollisionEnter(Collision coll)
    {
        // Any non-road contact clears the ground flag, even while the runway is still touched.
        // OnCollisionStay sets it again on the next contact report.
        if (coll.gameObject.layer == roadLayer)
        {
            planeIsOnLand = true;
        }
        else
        {
            planeIsOnLand = false;
        }
    }

    void OnCollisionExit(Collision coll)
    {
        planeIsOnLand = false;
    }

    void OnCollisionStay(Collision coll)
    {
        if (coll.gameObject.layer == roadLayer)
        {
            planeIsOnLand = true;
        }
    }

    #region CONTROL AIRPLANE

    /// <summary>
    /// The first fatal contact ends the check, so the plane explodes if any contact is fatal.
    /// </summary>
    private bool canAirPlaneCrash(Collision collision)
    {
        // A plane with no contact points is never treated as crashed. A contact survives only when
        // its part carries an AirPlaneDestroyCollider of type Back, the other object is on the
        // road layer, and speed is under 170. A Back part on the runway at 165 survives, but at
        // 175 it explodes.
        int length = collision.contacts.Length;
        if (length > 0)
        {
            bool expload = false;

            for (int i = 0; i < length && !expload; i++)
            {
                GameObject planePart = collision.contacts[i].thisCollider.gameObject;
                // The other object is the same for every contact of this collision; only the plane
                // part varies.
                GameObject other = collision.collider.gameObject;

                if (planePart.GetComponent<AirPlaneDestroyCollider>() != null)
                {
                    if (planePart.GetComponent<AirPlaneDestroyCollider>().colliderType == AirDestroyColliderType.Back)
                    {
                        //collide with others
                        if (other.layer != roadLayer)
                        {
                            expload  = true;
                        }
                        //collide other but slowly
                        else if (other.layer == roadLayer && speedAirPlane < 170)
                        {
                            expload = false;
                        }
                        else if (planeIsOnLand && speedAirPlane < 170)
                        {
                            expload = false;
                        }
                        else if (speedAirPlane < 170)
                        {
                            if (transform.rotation.eulerAngles.x < 3 || transform.rotation.eulerAngles.x > 355)
                            {
                                expload = false;
                            }
                            else
                            {
                                expload = true;
                            }
                        }
                        else
                        {
                            expload = true;
                        }
                    }
                    else
                    {
                        expload = true;
                    }
                }
                else
                {
                    expload = true;
                }
            }

            return expload;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Performs the crash check and, on a crash, hides the plane before returning true, so callers
    /// must not expect it to stay active.
    /// </summary>
    public static bool CanAirPlaneCrash(Collision collision)
    {
        bool crashed = Instance.canAirPlaneCrash(collision);

        if(crashed)
        {
            Instance.ExploseionAiplane();
        }

        return crashed;
    }

    /// <summary>
    /// Moves the explosion object to the plane and deactivates the plane, which also stops its
    /// FixedUpdate. The explosion object must be assigned in the inspector.
    /// </summary>
    void ExploseionAiplane()
    {
        explosion.transform.position = transform.position;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The event fires before isBreaking is set. The braking itself takes effect in the next
    /// FixedUpdate through the onLandSpeedDown blend and the constraint pinning.
    /// </summary>
    private void breakAirplane()
    {
        OnBreakButtonEvent();
        isBreaking = true;
    }

    public static void BreakAirplane()
    {
        Instance.breakAirplane();
    }
    #endregion
}
