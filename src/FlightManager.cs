/*
 * Runs a flight level's lifecycle by subscribing in Start to level-loaded, waypoint-visited and
 * crash-outcome events from other singletons, and unsubscribing in OnDestroy. On level load it
 * resets its counters and then either runs a countdown that raises full throttle and starts the
 * game, or raises zero throttle for a ground start. Each waypoint visit, until all are visited,
 * snapshots the airplane state and keeps the previous snapshot too. A crash that continues the
 * game respawns the plane from the latest snapshot through a countdown coroutine. It also forwards
 * input inversion and throttle changes to subscribers and persists the accelerometer calibration
 * through RemotePrefsAgent.
 */
using System;
using UnityEngine;
using System.Collections;

using ParkingGame.Gameplay;
using ParkingGame.Waypoints;

using PluginAgents;

/// <summary>
/// Raised with the new setting each time SetInvertInputMode is called.
/// </summary>
public delegate void InvertInputAction (bool invert);
/// <summary>
/// val is the throttle level, 0 for a ground start and 1 for an in-air start in this class, and
/// inAir tells whether the level begins airborne.
/// </summary>
public delegate void SetThrottleVal (float val, bool inAir);
public delegate void BreakButtonPressed (bool touchDown);

public class FlightManager : MonoBehaviour
{
    //---singlton
    private static FlightManager instance;

    public static FlightManager Instance
    {
        get
        {
            // Finds the scene instance on first access and caches it. If no FlightManager is in
            // the scene it returns null, and a later access searches again.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(FlightManager)) as FlightManager;
            }
            return instance;
        }
    }
    //----------------------

    //********************
    //==================
    private event InvertInputAction invertInputHandlers;
    public event InvertInputAction InvertInput {
        // The explicit accessors keep subscribers in a private field, so the class can null-check
        // that field and invoke it from its protected raiser.
        add {invertInputHandlers = (InvertInputAction)Delegate.Combine(invertInputHandlers, value);}
        remove {invertInputHandlers = (InvertInputAction)Delegate.Remove(invertInputHandlers, value);}
    }

    protected void OnInvertInputAction(bool invert)
    {
        // Invoking a null delegate throws, so raising this event with no subscribers does nothing.
        if(invertInputHandlers != null)
            invertInputHandlers(invert);
    }
    //==================
    private event BreakButtonPressed breakButtonPressedHandlers;
    public event BreakButtonPressed BreakButtonPressedEvent {
        add {breakButtonPressedHandlers = (BreakButtonPressed)Delegate.Combine(breakButtonPressedHandlers, value);}
        remove {breakButtonPressedHandlers = (BreakButtonPressed)Delegate.Remove(breakButtonPressedHandlers, value);}
    }
    
    protected void OnBreakButtonPressedEvent(bool touchDown)
    {
        if(breakButtonPressedHandlers != null)
            breakButtonPressedHandlers(touchDown);
    }
    //==================
    private event SetThrottleVal setThrottleValHandlers;
    public event SetThrottleVal SetThrottleValEvent {
        add {setThrottleValHandlers = (SetThrottleVal)Delegate.Combine(setThrottleValHandlers, value);}
        remove {setThrottleValHandlers = (SetThrottleVal)Delegate.Remove(setThrottleValHandlers, value);}
    }
    
    protected void OnSetThrottleValEvent(float val, bool inAir)
    {
        if(setThrottleValHandlers != null)
            setThrottleValHandlers(val, inAir);
    }
    //********************
    
    [HideInInspector]
    public int numberOfVisitedWaypoints;
    
    /// <summary>
    /// savedAirplaneData is the respawn point, and savedAirplaneData_before holds the snapshot
    /// taken just before it.
    /// </summary>
    private AirplaneData savedAirplaneData = new AirplaneData();
    private AirplaneData savedAirplaneData_before = new AirplaneData();
    [HideInInspector]
    public float savedTimeSinceLvlLoaded;
    public AirplaneData SavedAirplaneData
    {
        get
        {
            return savedAirplaneData;
        }
        set
        {
            // Copies only position, rotation and the on-land flag into the stored object instead
            // of storing value itself.
            savedAirplaneData.airplanePos = value.airplanePos;
            savedAirplaneData.airplaneRot = value.airplaneRot;
            savedAirplaneData.wasOnLand = value.wasOnLand;
        }
    }
    public AirplaneData SavedAirplaneData_before
    {
        get
        {
            return savedAirplaneData_before;
        }
        set
        {
            savedAirplaneData_before.airplanePos = value.airplanePos;
            savedAirplaneData_before.airplaneRot = value.airplaneRot;
            savedAirplaneData_before.wasOnLand = value.wasOnLand;
        }
    }

    [HideInInspector]
    public float axisHorizontal = 0f;
    [HideInInspector]
    public float axisVertical = 0f;

    [HideInInspector]
    public FlightSimulator flightSim = null;
    
    [HideInInspector]
    public bool joystickIsInUse = false;
    
    /// <summary>
    /// The _acceler default.
    /// </summary>
    private Vector3 _accelerometerDefault = new Vector3(0f, -0.5f, -0.5f);
    
    /// <summary>
    /// Gets or sets the acceler default.
    /// </summary>
    /// <value>
    /// The acceler default.
    /// </value>
    [HideInInspector]
    public Vector3 accelerometerDefault
    {
        get { return _accelerometerDefault; }
        
        set
        {
            // Each assignment persists the three components under separate keys before the cached
            // vector is updated.
            RemotePrefsAgent.SetFloat (accelDef_x, value.x);
            RemotePrefsAgent.SetFloat (accelDef_y, value.y);
            RemotePrefsAgent.SetFloat (accelDef_z, value.z);
            _accelerometerDefault = value;
        }
    }

    [HideInInspector]
    public bool isInputModeInvert = false;

    //** explosion stuff
    public GameObject explosionPrefab;
    
    public float explosionParticleAnimationTime = 3f;
    AudioSource explosionSound;
    private const string accelDef_x = "accelDefx";
    
    private const string accelDef_y = "accelDefy";
    
    private const string accelDef_z = "accelDefz";
    
    [HideInInspector]
    public bool runOutOfFuel = false;
    /// <summary>
    /// Returns 0 while no simulator is assigned.
    /// </summary>
    public float airplane_speedRelativeToMax
    {
        get
        {
            if (flightSim != null)
            {
                return flightSim.speedRelativeToMax;
            }
            return 0f;
        }
    }
    public FlightSimulatorTypes flightSimulatorType = FlightSimulatorTypes.casual2;
    [HideInInspector]
    public FlightFinishMonitor finishMonitor;
    
    /// <summary>
    /// Removes the three handlers added in Start, checking each singleton for null first.
    /// </summary>
    private void OnDestroy()
    {
        if(GameManager.Instance != null)
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
        if(WaypointManager.Instance != null)
            WaypointManager.Instance.WaypointVisited -= HandleWaypointVisited;
        if(CrashHandling.Instance != null)
            CrashHandling.Instance.ShouldGameEnd -= HandleShouldGameEnd;
    }

	private void Awake ()
	{
	    
	}
    
	private void Start ()
	{
	    GameManager.Instance.LevelLoaded += HandleLevelLoaded;
	    WaypointManager.Instance.WaypointVisited += HandleWaypointVisited;
	    CrashHandling.Instance.ShouldGameEnd += HandleShouldGameEnd;
	    
        // float.MaxValue serves as a "not stored" marker for x only. When x is missing, the
        // default is written back through the setter so all three keys get stored. Otherwise y and
        // z are read without a check.
        if(RemotePrefsAgent.GetFloat(accelDef_x, float.MaxValue) == float.MaxValue)
        {
            accelerometerDefault = _accelerometerDefault;
        }
        else
        {
            _accelerometerDefault.x = RemotePrefsAgent.GetFloat (accelDef_x);
            _accelerometerDefault.y = RemotePrefsAgent.GetFloat (accelDef_y);
            _accelerometerDefault.z = RemotePrefsAgent.GetFloat (accelDef_z);
        }
	}

    private void HandleShouldGameEnd(CrashHandling.CrashHandlingResult result)
    {
        // A canceled crash handling leaves the plane and its state unchanged.
        if(result == CrashHandling.CrashHandlingResult.CrashHandlingCanceled) return;
        
        // A fuel-out ending skips the explosion.
        if(!runOutOfFuel)
            PlaneExplosion(flightSim.airplaneVisualModel.transform.position);

        // The current pose is copied into respRot/respPos for every result except a canceled one.
        flightSim.respRot = flightSim.thisTrans.rotation;
        flightSim.respPos = flightSim.transform.position;
        if(result == CrashHandling.CrashHandlingResult.ContinueGame)
        {
            flightSim.isRespawing = true;
            // After running out of fuel the respawn happens at once, and after a crash it waits 2
            // seconds. Any other result only records the pose and does not respawn.
            if(runOutOfFuel)
                AnotherGo_airplane();
            else
                Invoke("AnotherGo_airplane", 2f);
        }
    }

    private void HandleWaypointVisited(Waypoint arg1, bool arg2)
    {
       numberOfVisitedWaypoints ++;
        
        // The final waypoint is counted but not snapshotted, so the respawn point stays at the
        // previous waypoint.
        if(!WaypointManager.Instance.VisitedAll && flightSim != null)
        {
            SaveAirplaneData(flightSim.GetAirplaneData);
        }
    }

    private void HandleLevelLoaded()
    {
        // The counter and the fuel flag are reset for each new level before the start mode is
        // chosen.
        numberOfVisitedWaypoints = 0;
        runOutOfFuel = false;
        
        if(flightSim.levelStartInAir) StartLevelInAir();
        else StartLevelOnLand();
    }

	private void Update ()
	{
	}
    
    void AnotherGo_airplane()
	{
        // Restores the plane from the latest snapshot, then starts the countdown by name, which
        // lets StopCoroutine("RespawnAction") cancel it.
        flightSim.AnotherGo_airplane(SavedAirplaneData);
        StartCoroutine("RespawnAction");
    }
	
	IEnumerator RespawnAction()
	{
        // The visual is re-enabled only when the respawn follows a crash, not a fuel-out.
        if(!runOutOfFuel)
            flightSim.ManageAirplaneVisual(true);
        flightSim.propellerSound.sound.Play();
        
	    yield return new WaitForSeconds(1f);
	    
	    // The sequence takes about 2 seconds: the propeller sound plays at once, "GO!" appears
	    // after 1 second, and control returns after 1 more second.
	    MessageDisplayManager.Instance.DisplayMessage("GO!", MessageStyle.Default, MessageDisplayManager.Instance.DefaultPosition + Vector3.up*15, 0.1f, 1f);
	    yield return new WaitForSeconds(1f);
	    
        flightSim.GoAfterRespawn();
        // The fuel flag is cleared only after the respawn finishes, because the earlier steps
        // branch on it.
        runOutOfFuel = false;
	}
	
	/// <summary>
	/// finishMonitor has to be assigned before this is called.
	/// </summary>
	public void FinishLevelWithSuccess()
	{
        finishMonitor.FinishGameWithSuccess();
	}

    public void SaveAirplaneData(AirplaneData data)
    {
        // Order matters: the current snapshot is moved into the _before slot first and then
        // overwritten. For example, after waypoints A then B, SavedAirplaneData holds B and
        // SavedAirplaneData_before holds A.
        SavedAirplaneData_before = SavedAirplaneData;
        SavedAirplaneData = data;
        // The save time is measured from the start of the level, not the start of the application.
        savedTimeSinceLvlLoaded = Time.timeSinceLevelLoad;
    }

    IEnumerator LevelInAirCor()
    {
        yield return new WaitForSeconds(1f);
        MessageDisplayManager.Instance.DisplayMessage("GO!", MessageStyle.Default, MessageDisplayManager.Instance.DefaultPosition + Vector3.up*15, 0.1f, 1f);
        yield return new WaitForSeconds(1f);
        // Full throttle is raised before GameManager starts the game, about 2 seconds after the
        // level loads.
        OnSetThrottleValEvent(1f, true);
        GameManager.Instance.StartGame();
    }

    public void StartLevelInAir()
    {
        StartCoroutine("LevelInAirCor");
    }

    public void StartLevelOnLand()
    {
        // A ground start only sends zero throttle with inAir false, and this class does not call
        // GameManager.StartGame here.
        OnSetThrottleValEvent(0f, false);
    }

    #region explosion_stuff
    //** explosion stuff
    public void PlaneExplosion (Vector3 pos)
    {
        StartCoroutine ("Explosion");
    }
    
    IEnumerator Explosion()
    {
        // Waits explosionParticleAnimationTime seconds, which is 3 unless set in the inspector.
        yield return new WaitForSeconds (explosionParticleAnimationTime);
    }
    #endregion

    public void SetInvertInputMode(bool invert)
    {
        // The flag is stored before notifying, so handlers that read isInputModeInvert see the new
        // value.
        isInputModeInvert = invert;
        OnInvertInputAction(invert);
    }
    
    #region level_design
    
    public GameObject landingPlaceMarker;
    
    #endregion

    public Camera CarCamera;
    
    //---compass
    public GameObject arrow_north;

    public GameObject arrow_compass_rot_bone;

    public GameObject arrow_speedMeter;
    //---
    
    public LayerMask wheelsLayer;
    
    public LayerMask landingAreaLayer;
}
