/*
 * Turns a touch-dragged on-screen lever into analog vehicle input and fills a red bar and a green
 * bar to show it. ObserverCollider touch events record which finger owns the lever. Each Update
 * converts that finger's screen position to a clamped world position and maps it to targetValue.
 * Inside the dead zone the target snaps to the rest value, and value then eases toward the target.
 * SetInput writes value to AnalogInputHelper components created in Awake and rescales the bars.
 * GameManager events reset the lever when a vehicle loads and disable the component when the game
 * ends.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class AnalogBarController : MonoBehaviour
{
    /// <summary>
    /// Vertical and heli move the lever on world Y, with a value from 0 to 1 that rests at 0.5.
    /// Horizontal uses world X, with a value from -1 to 1 that rests at 0.
    /// </summary>
    public enum AnalogBarControllerType
    {
        vertical,
        horizontal,
        heli
    }

    /// <summary>
    /// Read in Awake to size the helper array and choose the rest value, then read again by every
    /// per-frame switch.
    /// </summary>
    public AnalogBarControllerType type = AnalogBarControllerType.vertical;

    public Transform leverTrans;
    /// <summary>
    /// Marks the far end of travel; Init mirrors its distance from the lever's start position to
    /// get the other end.
    /// </summary>
    public Transform leverTrans_MAX;
    public Transform barRedParent;
    public Transform barGreenParent;

    /// <summary>
    /// When true, the bars show the vehicle's forward speed or the current steer instead of the
    /// lever value, and SetInput stops rescaling the vertical and heli bars.
    /// </summary>
    public bool showRigidVelocityOnBars = false;
    [HideInInspector]
    public Rigidbody rigid;

    /// <summary>
    /// For vertical, [0] is throttle and [1] is brakes; horizontal and heli use only [0].
    /// </summary>
    AnalogInputHelper[] inputHelpers;

    bool touchDown;
    /// <summary>
    /// Set by Init on the first touch. Until then the clamp range is zero and CheckDeadZone returns
    /// false.
    /// </summary>
    bool initialized;
    /// <summary>
    /// Gates the velocity display in UpdateLeverValue. While it is false, SetInput may pick up a
    /// BoatController rigidbody instead.
    /// </summary>
    bool rigidIsSet;
    Camera observerCamera;
    Vector3 leverTargetPos;
    Vector3 leverDefaultLocalPosition;
    /// <summary>
    /// World-space bounds on the lever's drive axis, filled by Init.
    /// </summary>
    float clampLeverValueMin;
    float clampLeverValueMax;
    /// <summary>
    /// Length of the clamp range; it is the divisor that turns a lever position into a fraction of
    /// the range.
    /// </summary>
    float graduation;

    /// <summary>
    /// -1 means no finger owns the lever.
    /// </summary>
    int currentTouchFingerId = -1;

    /// <summary>
    /// Smoothed output, eased toward targetValue by UpdateLeverValue.
    /// </summary>
    public float value = 0f;
    private float targetValue = 0;
    private float defaultValue = 0;
    private Vector3 barRedTargetScale;
    private Vector3 barGreenTargetScale;
    /// <summary>
    /// sensitivity scales the per-frame Lerp step; velocityOnBarFactor scales forward speed into
    /// the -1..1 bar range.
    /// </summary>
    public float sensitivity = 4f, velocityOnBarFactor = 0.15f;

    /// <summary>
    /// Width around defaultValue inside which the lever snaps to rest and the helpers receive zero.
    /// </summary>
    public float deadZone = 0.075f;
    private bool ignoreDeadZone;
    private bool keyPressed;
    private Vector3 tempHandleVector;
    private bool steeringEnabled = true;

    private void Awake()
    {
        // GameManager.Instance must already exist here. OnDestroy removes these same three
        // handlers.
        GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
        GameManager.Instance.GameFinished += HandleGameFinished;
        GameManager.Instance.EndGameAnimationStarted += HandleAnimationStarted;

        switch (type)
        {
            case AnalogBarControllerType.vertical:
                // Vertical splits one lever into two helpers: the upper half of travel drives
                // throttle and the lower half drives brakes.
                inputHelpers = new AnalogInputHelper[2];
                for (int i = 0; i < inputHelpers.Length; i++)
                {
                    inputHelpers[i] = gameObject.AddComponent<AnalogInputHelper>();
                }
                inputHelpers[0].name = "Throttle";
                inputHelpers[1].name = "Brakes";

                // Bars start empty on their drive axis (Y here, X for horizontal) and keep 1 on
                // the other axes.
                barRedTargetScale = new Vector3(1, 0, 1);
                barGreenTargetScale = new Vector3(1, 0, 1);
                defaultValue = 0.5f;
                break;
            case AnalogBarControllerType.horizontal:
                inputHelpers = new AnalogInputHelper[1];
                for (int i = 0; i < inputHelpers.Length; i++)
                {
                    inputHelpers[i] = gameObject.AddComponent<AnalogInputHelper>();
                }
                inputHelpers[0].name = "Steer";
                barRedTargetScale = new Vector3(0, 1, 1);
                barGreenTargetScale = new Vector3(0, 1, 1);
                defaultValue = 0;

                break;
            case AnalogBarControllerType.heli:
                inputHelpers = new AnalogInputHelper[1];
                for (int i = 0; i < inputHelpers.Length; i++)
                {
                    inputHelpers[i] = gameObject.AddComponent<AnalogInputHelper>();
                }
                inputHelpers[0].name = "Throttle";

                barRedTargetScale = new Vector3(1, 0, 1);
                barGreenTargetScale = new Vector3(1, 0, 1);
                defaultValue = 0.5f;
                break;
        }
        // An ObserverCollider is expected on the same GameObject. TouchCancel reuses OnTouchUp, so
        // a cancelled touch also frees the lever.
        ObserverCollider obsCollider = GetComponent<ObserverCollider>();
        obsCollider.TouchDown += new ObserverColliderTouchEventHandler(OnTouchDown);
        obsCollider.TouchUp += new ObserverColliderTouchEventHandler(OnTouchUp);
        obsCollider.TouchCancel += new ObserverColliderTouchEventHandler(OnTouchUp);
        // Used in Update to turn touch screen positions into world positions.
        observerCamera = DragObserver.Instance.Cam;

        barRedParent.localScale = barRedTargetScale;
        barGreenParent.localScale = barGreenTargetScale;
    }

    private void OnDestroy()
    {
        // GameManager may already be gone during teardown, hence the null check.
        if (GameManager.Instance != null)
        {
            GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
            GameManager.Instance.GameFinished -= HandleGameFinished;
            GameManager.Instance.EndGameAnimationStarted -= HandleAnimationStarted;
        }
    }

    private void HandleAnimationStarted()
    {
        steeringEnabled = false;
    }

    /// <summary>
    /// Re-enabling after HandleGameFinished starts the lever from its rest value.
    /// </summary>
    void OnEnable()
    {
        ResetSlider();
    }

    private void HandleGameFinished()
    {
        currentTouchFingerId = -1;
        rigidIsSet = false;
        touchDown = false;
        // Disabling stops Update, so the lever neither moves nor eases until HandleVehicleLoaded
        // re-enables the component.
        this.enabled = false;
    }

    private void HandleVehicleLoaded()
    {
        // The default position exists only once Init has recorded it on a first touch; before that
        // the lever has never been moved.
        if (initialized)
        {
            leverTrans.localPosition = leverDefaultLocalPosition;
        }
        // ResetSlider runs before rigidIsSet becomes true. Its SetInput may fetch a BoatController
        // rigidbody, which the next lines replace with the loaded vehicle's rigidbody.
        ResetSlider();
        rigidIsSet = true;
        rigid = GameManager.Instance.Vehicle.GetComponent<Rigidbody>();
        this.enabled = true;
        // Depth for the lever and its target comes from the MAX marker, so later position writes
        // keep that z.
        leverDefaultLocalPosition.z = leverTrans_MAX.localPosition.z;
        leverTargetPos.z = leverTrans_MAX.position.z;
    }

    /// <summary>
    /// Puts both value and targetValue at rest so UpdateLeverValue has nothing to ease, then pushes
    /// the rest value to the helpers and bars at once.
    /// </summary>
    void ResetSlider()
    {
        value = defaultValue;
        targetValue = value;
        steeringEnabled = true;
        SetInput();
    }

    /// <summary>
    /// Takes the lever's current position as the centre and mirrors the MAX marker across it, so
    /// rest sits mid-range. Example: a lever at y=0 with MAX at y=2 gives min=-2, max=2 and
    /// graduation=4.
    /// </summary>
    void Init()
    {
        initialized = true;
        leverDefaultLocalPosition = leverTrans.localPosition;
        leverTargetPos = leverTrans.position;
        switch (type)
        {
            case AnalogBarControllerType.vertical:
                clampLeverValueMax = leverTrans_MAX.position.y;
                clampLeverValueMin = leverTargetPos.y - (clampLeverValueMax - leverTargetPos.y);
                break;
            case AnalogBarControllerType.horizontal:
                clampLeverValueMax = leverTrans_MAX.position.x;
                clampLeverValueMin = leverTargetPos.x - (clampLeverValueMax - leverTargetPos.x);
                break;
            case AnalogBarControllerType.heli:
                clampLeverValueMax = leverTrans_MAX.position.y;
                clampLeverValueMin = leverTargetPos.y - (clampLeverValueMax - leverTargetPos.y);
                break;
            default:
                break;
        }
        graduation = clampLeverValueMax - clampLeverValueMin;

    }

    /// <summary>
    /// Maps the clamped lever position to a fraction of the range. With min=-2 and graduation=4,
    /// y=1 gives (1+2)/4=0.75 for vertical or heli. For horizontal the same fraction becomes
    /// 0.75*2-1=0.5, so its output spans -1..1.
    /// </summary>
    void SetTargetValue()
    {
        switch (type)
        {
            case AnalogBarControllerType.vertical:
                targetValue = (leverTargetPos.y - clampLeverValueMin) / graduation;
                break;
            case AnalogBarControllerType.horizontal:
                targetValue = (leverTargetPos.x - clampLeverValueMin) / graduation * 2 - 1;
                break;
            case AnalogBarControllerType.heli:
                targetValue = (leverTargetPos.y - clampLeverValueMin) / graduation;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Init runs only on the first touch and captures the lever's positions at that moment.
    /// </summary>
    void OnTouchDown(ObserverTouch touch)
    {
        Debug.Log("TOUCH");
        if (!initialized)
        {
            Init();
        }

        touchDown = true;
        // Only this finger is tracked until OnTouchUp; Update ignores every other touch.
        currentTouchFingerId = touch.fingerId;
    }

    void OnTouchUp(ObserverTouch touch)
    {
        touchDown = false;
        currentTouchFingerId = -1;
    }

    /// <summary>
    /// Written by Update on each touched frame and read by SetInput; after release it keeps its
    /// last value.
    /// </summary>
    bool isDeadZone;

    void Update()
    {
        // HandleAnimationStarted freezes both the lever and its easing here until ResetSlider
        // turns steering back on.
        if (!steeringEnabled)
        {
            return;
        }

        if (touchDown)
        {
            // Looks for the owning finger. If it is no longer in Input.touches, the lever keeps
            // the previous frame's target.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].fingerId == currentTouchFingerId)
                {
                    switch (type)
                    {
                        case AnalogBarControllerType.vertical:
                            // Clamping to the mirrored range keeps the later fraction between 0
                            // and 1.
                            leverTargetPos.y = Mathf.Clamp(observerCamera.ScreenToWorldPoint(Input.touches[i].position).y, clampLeverValueMin, clampLeverValueMax);
                            break;
                        case AnalogBarControllerType.horizontal:
                            leverTargetPos.x = Mathf.Clamp(observerCamera.ScreenToWorldPoint(Input.touches[i].position).x, clampLeverValueMin, clampLeverValueMax);
                            break;
                        case AnalogBarControllerType.heli:
                            leverTargetPos.y = Mathf.Clamp(observerCamera.ScreenToWorldPoint(Input.touches[i].position).y, clampLeverValueMin, clampLeverValueMax);
                            break;
                        default:
                            break;
                    }
                    break;
                }
            }
            leverTrans.position = leverTargetPos;
            SetTargetValue();
            isDeadZone = CheckDeadZone();
            // Inside the dead zone, both the target and the lever snap to the midpoint of the
            // range, which is the lever's start position. Vertical example: a deadZone of 0.075
            // around 0.5 catches targets from 0.425 to 0.575.
            if (isDeadZone)
            {
                switch (type)
                {
                    case AnalogBarControllerType.vertical:
                        targetValue = 0.5f;
                        leverTargetPos.y = Mathf.Lerp(clampLeverValueMin, clampLeverValueMax, 0.5f);
                        break;
                    case AnalogBarControllerType.horizontal:
                        targetValue = 0;
                        leverTargetPos.x = Mathf.Lerp(clampLeverValueMin, clampLeverValueMax, 0.5f);
                        break;
                    case AnalogBarControllerType.heli:
                        targetValue = 0.5f;
                        leverTargetPos.y = Mathf.Lerp(clampLeverValueMin, clampLeverValueMax, 0.5f);
                        break;
                    default:
                        break;
                }
                leverTrans.position = leverTargetPos;
            }
        }
        // Runs even without a touch, so value keeps easing toward the last target after release.
        UpdateLeverValue();
    }

    /// <summary>
    /// Eases value toward targetValue. With sensitivity 4 and a 0.02 s frame, each frame covers 8%
    /// of the remaining gap. Within 0.005 it snaps exactly, so SetInput stops being called once
    /// nothing changes.
    /// </summary>
    void UpdateLeverValue()
    {
        if (Mathf.Abs(value - targetValue) > 0.005f)
        {
            value = Mathf.Lerp(value, targetValue, sensitivity * Time.deltaTime);
            SetInput();
        }
        else if (value != targetValue)
        {
            value = targetValue;
            SetInput();
        }

        if (rigidIsSet)
        {
            if (showRigidVelocityOnBars)
            {
                if (rigid)
                {
                    if (type == AnalogBarControllerType.vertical || type == AnalogBarControllerType.heli)
                    {
                        // Vertical and heli bars show signed forward speed: 5 m/s times 0.15 fills
                        // the green bar to 0.75. Horizontal bars show the player's current steer.
                        UpdateRigidVelocityOnBars(Vector3.Dot(rigid.velocity, rigid.transform.forward) * velocityOnBarFactor);
                    }
                    else
                    {
                        UpdateRigidVelocityOnBars(PlayerInput.Instance.Steer);
                    }
                }

            }
        }
    }

    bool CheckDeadZone()
    {
        if (!initialized)
        {
            return false;
        }
        // The comparison is strict, so a target exactly deadZone away from rest falls outside the
        // dead zone.
        if (Mathf.Abs(targetValue - defaultValue) < deadZone)
        {
            return true;
        }
        return false;
    }

    void SetInput()
    {
        switch (type)
        {
            case AnalogBarControllerType.vertical:
                // While no vehicle rigidbody is set, the velocity display takes the
                // BoatController's rigidbody instead.
                if (!rigidIsSet && showRigidVelocityOnBars && BoatController.Instance != null)
                {
                    rigidIsSet = true;
                    rigid = BoatController.Instance.GetComponent<Rigidbody>();
                }
                // Lower half example: value 0.2 sends brakes 1-0.4=0.6 and sets the red bar to
                // 0.6. Upper half example: value 0.75 sends throttle (0.75-0.5)*2=0.5 and sets the
                // green bar to 0.5.
                if (value < 0.5f)
                {
                    // The dead zone forces both outputs to zero, while the bars still follow
                    // value.
                    if (isDeadZone)
                    {
                        inputHelpers[0].SetValue(0);
                        inputHelpers[1].SetValue(0);
                    }
                    else
                    {
                        inputHelpers[0].SetValue(0);
                        inputHelpers[1].SetValue(1 - (value * 2));
                    }

                    if (showRigidVelocityOnBars == false)
                    {
                        barRedTargetScale.y = 1 - (value * 2);
                        barGreenTargetScale.y = 0;
                        barRedParent.localScale = barRedTargetScale;
                        barGreenParent.localScale = barGreenTargetScale;
                    }
                }
                else
                {
                    if (isDeadZone)
                    {
                        inputHelpers[0].SetValue(0);
                        inputHelpers[1].SetValue(0);
                    }
                    else
                    {
                        inputHelpers[0].SetValue((value - 0.5f) * 2);
                        inputHelpers[1].SetValue(0);
                    }

                    if (showRigidVelocityOnBars == false)
                    {
                        barRedTargetScale.y = 0;
                        barGreenTargetScale.y = (value - 0.5f) * 2;
                        barRedParent.localScale = barRedTargetScale;
                        barGreenParent.localScale = barGreenTargetScale;
                    }
                }
                break;
            case AnalogBarControllerType.horizontal:
                // Horizontal passes the -1..1 value straight through; a negative value fills red
                // and a positive one fills green.
                if (isDeadZone)
                {
                    inputHelpers[0].SetValue(0);
                }
                else
                {
                    inputHelpers[0].SetValue(value);
                }

                if (value < 0)
                {
                    barGreenTargetScale.x = 0;
                    barRedTargetScale.x = -value;
                }
                else
                {
                    barGreenTargetScale.x = value;
                    barRedTargetScale.x = 0;
                }

                barRedParent.localScale = barRedTargetScale;
                barGreenParent.localScale = barGreenTargetScale;
                break;
            case AnalogBarControllerType.heli:
                if (!rigidIsSet && showRigidVelocityOnBars && BoatController.Instance != null)
                {
                    rigidIsSet = true;
                    rigid = BoatController.Instance.GetComponent<Rigidbody>();
                }
                // With a single helper, only the upper half sends a nonzero output: value 0.75
                // sends 0.5.
                if (value < 0.5f)
                {
                    if (isDeadZone)
                    {
                        inputHelpers[0].SetValue(0);
                    }
                    else
                    {
                        inputHelpers[0].SetValue(0);
                    }

                    if (showRigidVelocityOnBars == false)
                    {
                        barRedTargetScale.y = 1 - (value * 2);
                        barGreenTargetScale.y = 0;
                        barRedParent.localScale = barRedTargetScale;
                        barGreenParent.localScale = barGreenTargetScale;
                    }
                }
                else
                {
                    if (isDeadZone)
                    {
                        inputHelpers[0].SetValue(0);
                    }
                    else
                    {
                        inputHelpers[0].SetValue((value - 0.5f) * 2);
                    }

                    if (showRigidVelocityOnBars == false)
                    {
                        barRedTargetScale.y = 0;
                        barGreenTargetScale.y = (value - 0.5f) * 2;
                        barRedParent.localScale = barRedTargetScale;
                        barGreenParent.localScale = barGreenTargetScale;
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clamps the input to -1..1 and writes it on X for horizontal or on Y otherwise. For example,
    /// -1.5 clamps to -1 and fills the red bar fully.
    /// </summary>
    void UpdateRigidVelocityOnBars(float value)
    {
        value = Mathf.Clamp(value, -1, 1);
        int axis = type == AnalogBarControllerType.horizontal ? 0 : 1;
        if (value < 0)
        {
            barRedTargetScale[axis] = -value;
            barGreenTargetScale[axis] = 0;
        }
        else
        {
            barRedTargetScale[axis] = 0;
            barGreenTargetScale[axis] = value;
        }
        barRedParent.localScale = barRedTargetScale;
        barGreenParent.localScale = barGreenTargetScale;
    }
}
