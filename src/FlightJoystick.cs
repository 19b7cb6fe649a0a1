/*
 * On-screen touch joystick that turns a drag on its collider into two analog axes. A touch-down
 * event marks the joystick active and remembers the finger. Each Update then reads that finger, or
 * the mouse in the editor, and centres the whole joystick on the first contact point unless it is
 * locked. It then moves the pad toward the finger within a square of joystickRange. The pad's
 * local offset divided by the range is written every frame to two AnalogInputHelper components: y
 * to CyclicUpDown and x to CyclicLeftRight. Touch-up, game finish and vehicle load reset the
 * state.
 */
using UnityEngine;

public class FlightJoystick : MonoBehaviour {

	public bool useMouse	= true;
	public bool useKeyboard	= true;
	public bool lockJoy		= false;
	public int joystickSensivity= 20;
	public float joystickRange	= 20;
	[HideInInspector]
	public bool isInvert		= false;
	public float iPhoneAspectMultiplier= 1.5f;

	private bool firstTouch				= false;
	private bool _useJoy				= false;
	public GameObject joystickPad;
	public GameObject joystickOuterRing;
	public GameObject joystickTotal;
	private bool isInit;

	private Color col_halfAlpha			= new Color(1, 1, 1, 0.35f);
	private Color col_fullAlpha2		= new Color(1, 1, 1, 0.75f);
	private Color col_fullAlpha1		= new Color(1, 1, 1, 0.55f);

	private int currentTouchFingerId;
	private Vector2 value;
	private Vector3 vec;
	private Vector3 vecClamp;
	private Vector3 joyDefPos;
	private Camera GuiCamera;
	private Touch touchJoy;
	

	#region properties
	private ObserverCollider oc;
	private AnalogInputHelper[] inputHelpers;

	/// <summary>
	/// Mirrors every change into FlightManager.joystickIsInUse when a FlightManager exists.
	/// </summary>
	private bool useJoy {
		get {
			return	 _useJoy;
		} set {
			_useJoy	= value;
			if (FlightManager.Instance != null) {
				FlightManager.Instance.joystickIsInUse = value;
			}
		}
	}

	private exSprite exDpad;
	private exSprite exOuter;
	#endregion

	void OnDestroy ()
	{
		oc.TouchDown -= HandleTouchDown;
		oc.TouchUp -= HandleTouchUp;
		if (ParkingGame.Gameplay.GameManager.Instance != null) {
			ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
			ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
		}
	}

	void Start ()
	{
		GuiCamera 	= DragObserver.Instance.Cam;

		// Wide screens get a larger range; at 16:9 the ratio is about 1.78, so the default 20
		// becomes 30.
		if ((float)Screen.width / Screen.height > 1.4f) {
			joystickRange *= iPhoneAspectMultiplier;
		}

		oc = GetComponent<ObserverCollider> ();
		oc.TouchDown += HandleTouchDown;
		oc.TouchUp += HandleTouchUp;

		if (FlightManager.Instance != null) {
			FlightManager.Instance.InvertInput += HandleInvertInput;
		}
		ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
		ParkingGame.Gameplay.GameManager.Instance.GameFinished += HandleGameFinished;

		// Created once; index 0 receives the vertical axis and index 1 the horizontal one in
		// Update.
		if (inputHelpers == null) {
			inputHelpers = new AnalogInputHelper[2];
			inputHelpers [0] = gameObject.AddComponent<AnalogInputHelper> ();
			inputHelpers [1] = gameObject.AddComponent<AnalogInputHelper> ();
			
			inputHelpers [0].name = "CyclicUpDown";
			inputHelpers [1].name = "CyclicLeftRight";
		}

		exDpad = joystickPad.GetComponent<exSprite> ();
		exOuter = joystickOuterRing.GetComponent<exSprite> ();
		PadVisualEffect (false);
		isInit = true;
	}

    private void HandleInvertInput (bool invert)
    {
        isInvert = invert;
    }

    private void HandleShouldGameEnd( bool obj )
    {
		FinishAction();
    }
	
	void PadVisualEffect (bool fullAlpha)
	{
		if (fullAlpha) {
			exDpad.color = col_fullAlpha2;
			exOuter.color = col_fullAlpha1;
		} else {
			exDpad.color = col_halfAlpha;
			exOuter.color = col_halfAlpha;
		}
		
	}

	void HandleRespawnAirplane ()
	{
		UseJoystick_STOP ();
		currentTouchFingerId = -1;

	}

	
	
	/// <summary>
	/// OnEnable can run before Start has created the helpers, so isInit guards the reset to zero.
	/// </summary>
	void OnEnable ()
	{
		if (isInit) {
			inputHelpers [0].SetValue (0f);
			inputHelpers [1].SetValue (0f);
		}
	}

	void HandleTouchUp (ObserverTouch touch)
	{
		PadVisualEffect (false);
		UseJoystick_STOP ();
		currentTouchFingerId = -1;
	}

	void HandleTouchDown (ObserverTouch touch)
	{
		PadVisualEffect (true);
		UseJoystick_START ();

		// Update follows only this finger, so other touches do not move the pad.
		currentTouchFingerId = touch.fingerId;



	}

	private void FinishAction ()
	{
		useJoy	= false;
		PadVisualEffect (false);
		UseJoystick_STOP ();
		currentTouchFingerId = -1;
	}

	private void HandleGameFinished ()
	{
		FinishAction ();
	}

    private void HandleVehicleLoaded()
    {
        enabled = true;
        ResetJoy();

		// A locked joystick keeps its current position as the fixed centre and gets a 26 by 26
		// collider.
		if (lockJoy) {
			joyDefPos = gameObject.transform.position;
			
			gameObject.GetComponent<BoxCollider>().size = new Vector3(26,26,1);
		}
    }

	void ResetJoy ()
	{
		joystickOuterRing.transform.localPosition	 = new Vector3(0, 0, 1);
		joystickPad.transform.localPosition	= Vector3.zero;
	}


	void UseJoystick_START ()
	{
		useJoy				= true;
		
	}

	void UseJoystick_STOP ()
	{
		useJoy				= false;
		firstTouch			= false;

	}


	void Update ()
	{
		if (useJoy) {
            // If the tracked finger is not among this frame's touches, touchJoy keeps its last
            // value.
            foreach (Touch touch in Input.touches)
			{
                if (touch.fingerId == currentTouchFingerId)
					touchJoy = touch;
			}

			if (useMouse) {
				// In the editor with useMouse on, the mouse stands in for the touch.
				if (Application.isEditor) {
					vec = GuiCamera.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0));	
				} else {
					vec = GuiCamera.ScreenToWorldPoint (new Vector3 (touchJoy.position.x, touchJoy.position.y, 0));	
				}
			} else {
				vec = GuiCamera.ScreenToWorldPoint (new Vector3 (touchJoy.position.x, touchJoy.position.y, 0));
			}

			
			// The first active frame only places the centre. An unlocked joystick moves as a whole
			// to the contact point, keeping its own depth, and no axis value changes yet.
			if (!firstTouch) {
				firstTouch				= true;
				if (!lockJoy) {
					vec.z						= transform.position.z;	
					joyDefPos					= vec;	
					joystickTotal.transform.position	= vec;
				}
			} else {
				
				
				// Clamping each axis separately keeps the target inside a square around the
				// centre.
				vec.x = Mathf.Clamp (vec.x, joyDefPos.x - joystickRange, joyDefPos.x + joystickRange);
				vec.y = Mathf.Clamp (vec.y, joyDefPos.y - joystickRange, joyDefPos.y + joystickRange);
				
				vec.z = joyDefPos.z;
				
				// The pad trails the finger, closing a Time.deltaTime times joystickSensivity
				// fraction of the gap each frame.
				joystickPad.transform.position	= Vector3.Lerp (joystickPad.transform.position, vec, Time.deltaTime * joystickSensivity);

				// Each axis value is the pad's local offset over the range; with range 20, an
				// offset of 10 gives 0.5.
				value.x = joystickPad.transform.localPosition.x / joystickRange;
				if (isInvert) {
					value.y = joystickPad.transform.localPosition.y / joystickRange * -1;
				} else {
					value.y = joystickPad.transform.localPosition.y / joystickRange;
				}
			}
		} else {
			// When released, both axes read zero at once while the pad and the whole joystick
			// glide back to their local origin.
			value	= Vector2.zero;
			
			if (joystickPad.transform.localPosition != Vector3.zero) {
				joystickPad.transform.localPosition	= Vector3.Lerp (joystickPad.transform.localPosition, Vector3.zero, Time.deltaTime * 10);
			}

			if (joystickTotal.transform.localPosition != Vector3.zero) {
				joystickTotal.transform.localPosition	= Vector3.Lerp (joystickTotal.transform.localPosition, Vector3.zero, Time.deltaTime * 10);
			}
		}

		//output joystick values

		inputHelpers [0].SetValue (value.y);
		inputHelpers [1].SetValue (value.x);
	}
}
