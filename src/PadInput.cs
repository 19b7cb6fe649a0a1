/*
 * Polls Unity's joystick list at a fixed real-time interval and tracks a single pad. The first
 * non-empty joystick name marks a pad as connected, and a changed or missing name marks it
 * disconnected; either case replaces the static PadInputData and raises the matching event. Each
 * frame, PadInputData reads the mapped axes and keys, picks a mapping on its first update by
 * matching the pad name, applies stick flips and dead zones, and derives press edges by comparing
 * this frame's state with the last frame's. PadInputMapping holds axis names and key codes, and
 * its defaults serve when no known pad name matches.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using InputManagement;

/// <summary>
///  Get the Pad (Remote/Controller) Input.
/// </summary>
public class PadInput : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// Replaced by a new object on every connect and disconnect, so a reference cached elsewhere
	/// keeps pointing at the old state after a change.
	/// </summary>
	public static PadInputData padInputData;

	public bool debug = true;
	public bool showInfoOnPadConnect = true;

    /// <summary>
    /// The name found by the latest poll, or null when every reported joystick name is empty.
    /// </summary>
    private string activeJoystickName;
    private string[] joysticks;

    /// <summary>
    /// The coroutine rereads this on every frame of its wait, so a change at runtime also affects
    /// the wait already under way.
    /// </summary>
    public float padConnectionCheckInterval = 1f;

    public static event Action PadConnected;

    /// <summary>
    /// The null check keeps the call from throwing when the event has no subscribers.
    /// </summary>
    private void OnPadConnected()
    {
        if (PadInput.PadConnected != null)
        {
            PadInput.PadConnected();
        }
    }

    public static event Action PadDisconnected;

    private void OnPadDisconnected()
    {
        if (PadInput.PadDisconnected != null)
        {
            PadInput.PadDisconnected();
        }
    }
	#endregion

	private void Start()
	{
		//Init Moga
		MogaStart();

		//No device connected at the start.
		padInputData = new PadInputData(-1);

		//If there is a controller that is connected, then
		if (padInputData.padConnected)
		{
			// The data built above has ID -1 and therefore padConnected false, so reporting a pad
			// is left to the first poll in CheckForConnection.
			OnPadConnected();
		}

		// StartCoroutine runs the coroutine up to its first yield at once, so the first joystick
		// poll already happens inside Start.
		StartCoroutine("CheckForConnection");
	}
	
	private void Update()
	{
		// Runs every frame, so each press flag stays true for exactly one frame; it returns at
		// once while no pad is connected.
		padInputData.MyUpdate();
	}

	#region Moga Connections

	/// <summary>
	///  Initialization of the MogaInput (on the Moga Project).
	/// </summary>
	private void MogaStart()
	{
	}

	#endregion

	#region Pad Connection Methods

    /// <summary>
    /// Polls for as long as this component runs.
    /// </summary>
    private IEnumerator CheckForConnection()
    {
        while (true)
        {
            CheckForJoystick();

            float startTime = Time.realtimeSinceStartup;
            // Waiting with yield null against Time.realtimeSinceStartup, not scaled time, keeps
            // polling going even when Time.timeScale is zero.
            while (Time.realtimeSinceStartup - startTime < this.padConnectionCheckInterval)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Example: with no pad connected and names ["", "ASUS Gamepad"], the first branch creates
    /// connected data named "ASUS Gamepad". If a later poll returns only empty names,
    /// activeJoystickName is null, which differs from padName, so the second branch disconnects.
    /// </summary>
    private void CheckForJoystick()
    {
        activeJoystickName = DetectedActiveJoystick();

        if (!padInputData.padConnected && !String.IsNullOrEmpty(activeJoystickName))
        {
            //If there is the controller on plugged at this game, then instanciate its onnection code.
            padInputData = new PadInputData(1);

            // The screen is kept awake while a pad is connected; disconnecting restores the system
            // setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            padInputData.padName = activeJoystickName;

            OnPadConnected();
        }
        else if (padInputData.padConnected && padInputData.padName != activeJoystickName)
        {
            // no more controller plugged
            padInputData = new PadInputData(-1);

            Screen.sleepTimeout = SleepTimeout.SystemSetting;

            // A pad swapped for one with a different name is reported here as a disconnect, then
            // as a connect on the next poll.
            OnPadDisconnected();
        }
    }

    /// <summary>
    /// Returns the first non-empty name, or null; Unity can keep empty entries for unplugged slots,
    /// so skipping them avoids reporting a removed pad.
    /// </summary>
    private string DetectedActiveJoystick()
    {
        joysticks = Input.GetJoystickNames();
        if (joysticks.Length > 0)
        {
            for (int index = 0; index < joysticks.Length; index++)
            {
                if (!String.IsNullOrEmpty(joysticks[index]))
                {
                    return joysticks[index];
                }
            }
        }
        return null;
    }

	#endregion
}

/// <summary>
/// The state of one pad: the held flags mirror the current frame, and each matching Press flag is
/// true only on the frame its control goes from released to held.
/// </summary>
public class PadInputData
{
	#region Variables.
	//Pad
	public bool padConnected;
	/// <summary>
	/// Stays "NONE" until CheckForJoystick sets the detected name, and that text contains none of
	/// the table's pad names, so an unnamed pad gets the default mapping.
	/// </summary>
	public string padName = "NONE";

    /// <summary>
    /// Null until the first update of a connected pad selects a mapping; until then MyUpdate reads
    /// no input.
    /// </summary>
    public PadInputMapping mapping;
    public PadInputMapping[] padMappings;

	//Variables to store the Keycode of the buttoms
    public bool leftStickButton;
	public bool rightStickButton;
	
	public bool dPadLeft;
	public bool dPadRight;
	public bool dPadUp;
	public bool dPadDown;
	
	public bool pause;
	
	public bool buttonA;
	public bool buttonB;
	public bool buttonX;
	public bool buttonY;
	
	public bool L1;
	public float L2Analog;
    public bool L2;
    public bool R1;
	public float R2Analog;
    public bool R2;
	
	//These are the bool variables that would store if the corresponding button is to be pressed
	public bool dPadLeftPress;
	public bool dPadRightPress;
	public bool dPadUpPress;
	public bool dPadDownPress;
	
	public bool pausePress;
	
	public bool buttonAPress;
	public bool buttonBPress;
	public bool buttonXPress;
	public bool buttonYPress;
	
	public bool leftStickButtonPress;
	public bool rightStickButtonPress;
	
	public bool L1Press;
	public bool L2Press;
	public bool R1Press;
	public bool R2Press;

	public int deviceID = -1;
    public Vector2 leftStick = Vector2.zero;
	public Vector2 rightStick = Vector2.zero;
	/// <summary>
	/// Each component is -1, 0 or 1, built from the held d-pad flags.
	/// </summary>
	public Vector2 dPadAxis = Vector2.zero;
    #endregion

	/// <summary>
	/// Only -1 means disconnected; any other ID, including 0, marks the pad as connected. Each new
	/// instance rebuilds its own mapping table.
	/// </summary>
	public PadInputData(int deviceID)
	{
		//As the constructor is called only when a new controller is plugged in so with this new controlller we'll set the device ID for it.
		this.deviceID = deviceID;
		
		if (deviceID == -1)
		{
			padConnected = false;
		}
		else
		{
			padConnected = true;
		}

        InitPadMapping();
    }

	/// <summary>
	/// The Press flags are computed before the held flags are overwritten, so each one compares
	/// this frame's key state with last frame's. Example: buttonA held on frames 1 and 2 gives
	/// buttonAPress true on frame 1 and false on frame 2.
	/// </summary>
	public void MyUpdate()
	{
		if (!padConnected)
		{
			return;
		}

        // The first update of a connected pad only picks a mapping and returns, so input is read
        // from the next frame on.
        if (mapping == null)
        {
            //  controller not connected
            DetectActiveControllerMapping();
            return;
        }

        // Each multiplier is 1 or -1 as set by SetMapping, which inverts an axis for a mapping
        // that asks for it.
        leftStick.x = flipHorizontalLeftMultiplier * Input.GetAxis(mapping.leftStickHorizontal);
        leftStick.y = flipVerticalLeftMultiplier * Input.GetAxis(mapping.leftStickVertical);
        ApplyStickDeadzone(ref leftStick);

        rightStick.x = flipHorizontalRightMultiplier * Input.GetAxis(mapping.rightStickHorizontal);
        rightStick.y = flipVerticalRightMultiplier * Input.GetAxis(mapping.rightStickVertical);
        ApplyStickDeadzone(ref rightStick);

        // Trigger axes are passed through as read, with no dead zone.
        R2Analog = Input.GetAxis(mapping.R2Analog);
        L2Analog = Input.GetAxis(mapping.L2Analog);

        // A d-pad direction counts when either its mapped key is held or the d-pad axis lies
        // beyond the dead zone, so pads that report the d-pad in either way both work.
        dPadLeftPress = GetDpadStateSmaller(mapping.dPadLeft, mapping.dPadHorizontal) && !dPadLeft;
        dPadRightPress = GetDpadStateGreater(mapping.dPadRight, mapping.dPadHorizontal) && !dPadRight;
        dPadUpPress = GetDpadStateGreater(mapping.dPadUp, mapping.dPadVertical) && !dPadUp;
        dPadDownPress = GetDpadStateSmaller(mapping.dPadDown, mapping.dPadVertical) && !dPadDown;

        leftStickButtonPress = Input.GetKey(mapping.leftStickButton) && !leftStickButton;
        rightStickButtonPress = Input.GetKey(mapping.rightStickButton) && !rightStickButton;
        buttonAPress = Input.GetKey(mapping.buttonA) && !buttonA;
        buttonBPress = Input.GetKey(mapping.buttonB) && !buttonB;
        buttonXPress = Input.GetKey(mapping.buttonX) && !buttonX;
        buttonYPress = Input.GetKey(mapping.buttonY) && !buttonY;

        L1Press = Input.GetKey(mapping.L1) && !L1;
        L2Press = Input.GetKey(mapping.L2) && !L2;
        R1Press = Input.GetKey(mapping.R1) && !R1;
        R2Press = Input.GetKey(mapping.R2) && !R2;

        pausePress = Input.GetKey(mapping.pause) && !pause;

        dPadLeft = GetDpadStateSmaller(mapping.dPadLeft, mapping.dPadHorizontal);
        dPadRight = GetDpadStateGreater(mapping.dPadRight, mapping.dPadHorizontal);
        dPadUp = GetDpadStateGreater(mapping.dPadUp, mapping.dPadVertical);
        dPadDown = GetDpadStateSmaller(mapping.dPadDown, mapping.dPadVertical);

        // Example: left and right held together give x = -1 + 1 = 0, and up alone gives y = 1.
        dPadAxis.x = -Convert.ToInt32(dPadLeft) + Convert.ToInt32(dPadRight);
        dPadAxis.y = -Convert.ToInt32(dPadDown) + Convert.ToInt32(dPadUp);

        leftStickButton = Input.GetKey(mapping.leftStickButton);
        rightStickButton = Input.GetKey(mapping.rightStickButton);
        buttonA = Input.GetKey(mapping.buttonA);
        buttonB = Input.GetKey(mapping.buttonB);
        buttonX = Input.GetKey(mapping.buttonX);
        buttonY = Input.GetKey(mapping.buttonY);

        L1 = Input.GetKey(mapping.L1);
        L2 = Input.GetKey(mapping.L2);
        R1 = Input.GetKey(mapping.R1);
        R2 = Input.GetKey(mapping.R2);

        pause = Input.GetKey(mapping.pause);
    }

    /// <summary>
    /// True for the positive direction when the key is held or the axis exceeds the dead zone; with
    /// the default 0.05, an axis of 0.06 counts and exactly 0.05 does not.
    /// </summary>
    private bool GetDpadStateGreater(KeyCode dpadKey, string dpadAxis)
    {
        return Input.GetKey(dpadKey) || (Input.GetAxis(dpadAxis) > mapping.dPadDeadZone);
    }

    /// <summary>
    /// The mirror for the negative direction: the axis must be below minus the dead zone, so -0.06
    /// counts and -0.05 does not.
    /// </summary>
    private bool GetDpadStateSmaller(KeyCode dpadKey, string dpadAxis)
    {
        return Input.GetKey(dpadKey) || (Input.GetAxis(dpadAxis) < -mapping.dPadDeadZone);
    }

    /// <summary>
    /// Zeroes each component on its own, a per-axis rather than radial dead zone; with 0.05, (0.03,
    /// 0.8) becomes (0, 0.8) and exactly 0.05 is kept.
    /// </summary>
    private void ApplyStickDeadzone(ref Vector2 stickInput)
    {
        for (int i = 0; i < 2; i++)
        {
            if (Mathf.Abs(stickInput[i]) < mapping.stickDeadZone) stickInput[i] = 0f;
        }
    }

    /// <summary>
    /// Matches case-insensitively by substring in table order, and the first match wins; when
    /// nothing matches, a default PadInputMapping is used. Example: "NVIDIA Corporation NVIDIA
    /// Controller" matches the third entry.
    /// </summary>
    private void DetectActiveControllerMapping()
    {
        for (int i = 0; i < padMappings.Length; i++)
        {
            if (padName.ToLower().Contains(padMappings[i].padName.ToLower()))
            {
                SetMapping(padMappings[i]);
                return;
            }
        }
        SetMapping(new PadInputMapping());
    }

    /// <summary>
    /// SetMapping sets all four multipliers on every call, so switching mappings never leaves a
    /// stale inversion.
    /// </summary>
    int flipHorizontalRightMultiplier = 1;
    int flipHorizontalLeftMultiplier = 1;
    int flipVerticalRightMultiplier = 1;
    int flipVerticalLeftMultiplier = 1;

    private void SetMapping(PadInputMapping padMapping)
    {
        mapping = padMapping;

        if (mapping.flipHorizontalLeftStick) flipHorizontalLeftMultiplier = -1; else flipHorizontalLeftMultiplier = 1;
        if (mapping.flipHorizontalRightStick) flipHorizontalRightMultiplier = -1; else flipHorizontalRightMultiplier = 1;
        if (mapping.flipVerticalLeftStick) flipVerticalLeftMultiplier = -1; else flipVerticalLeftMultiplier = 1;
        if (mapping.flipVerticalRightStick)  flipVerticalRightMultiplier = -1; else flipVerticalRightMultiplier = 1;
    }

    /// <summary>
    /// The entries differ mainly in the pause key and in whether L2 and R2 are digital buttons or
    /// left as KeyCode.None. Order matters, since the first entry that matches the pad name wins.
    /// </summary>
    private void InitPadMapping()
    {
        //  currently supported controller mappings
        padMappings = new PadInputMapping[]
        {
            //  Google Nexus Player (and Google Pixel C) with Moga Controller
            new PadInputMapping()
            {
                // Matched as a substring without regard to case, so any detected name containing
                // "moga" selects this entry.
                padName = "MOGA",
                leftStickHorizontal = "joystickAxis1",
                leftStickVertical = "joystickAxis2",
                rightStickHorizontal = "joystickAxis3",
                rightStickVertical = "joystickAxis4",
                dPadHorizontal = "joystickAxis5",
                dPadVertical = "joystickAxis6",
				
                R2Analog = "joystickAxis12",
                L2Analog = "joystickAxis13",
				
                leftStickButton = KeyCode.JoystickButton8,
                rightStickButton = KeyCode.JoystickButton9,
                dPadLeft = KeyCode.LeftArrow,
                dPadRight = KeyCode.RightArrow,
                dPadUp = KeyCode.UpArrow,
                dPadDown = KeyCode.DownArrow,
                pause = KeyCode.JoystickButton10,
                buttonA = KeyCode.JoystickButton0,
                buttonB = KeyCode.JoystickButton1,
                buttonX = KeyCode.JoystickButton2,
                buttonY = KeyCode.JoystickButton3,
                L1 = KeyCode.JoystickButton4,
                L2 = PadInputMapping.KeycodeEmpty,
                R1 = KeyCode.JoystickButton5,
                R2 = PadInputMapping.KeycodeEmpty
            },
            //  nVidia Shield TV with 7gen Amazon Fire TV remote and gaming controller
            new PadInputMapping()
            {
                padName = "Amazon Fire Game Controller",
                leftStickHorizontal = "joystickAxis1",
                leftStickVertical = "joystickAxis2",
                rightStickHorizontal = "joystickAxis3",
                rightStickVertical = "joystickAxis4",
				
                R2Analog = "joystickAxis12",
                L2Analog = "joystickAxis13",
				
                dPadHorizontal = "joystickAxis5",
                dPadVertical = "joystickAxis6",
                dPadLeft = KeyCode.LeftArrow,
                dPadRight = KeyCode.RightArrow,
                dPadUp = KeyCode.UpArrow,
                dPadDown = KeyCode.DownArrow,
                pause = KeyCode.JoystickButton10,
                buttonA = KeyCode.JoystickButton0,
                buttonB = KeyCode.JoystickButton1,
                buttonX = KeyCode.JoystickButton2,
                buttonY = KeyCode.JoystickButton3,
                L1 = KeyCode.JoystickButton4,
                L2 = KeyCode.JoystickButton8,
                R1 = KeyCode.JoystickButton5,
                R2 = KeyCode.JoystickButton9
            },
            //  nVidia Shield TV with 7gen Amazon Fire TV gaming controller only
            new PadInputMapping()
            {
                padName = "NVIDIA Corporation NVIDIA Controller",
                leftStickHorizontal = "joystickAxis1",
                leftStickVertical = "joystickAxis2",
                rightStickHorizontal = "joystickAxis3",
                rightStickVertical = "joystickAxis4",
				
                R2Analog = "joystickAxis12",
                L2Analog = "joystickAxis13",
				
                dPadHorizontal = "joystickAxis5",
                dPadVertical = "joystickAxis6",
                dPadLeft = KeyCode.LeftArrow,
                dPadRight = KeyCode.RightArrow,
                dPadUp = KeyCode.UpArrow,
                dPadDown = KeyCode.DownArrow,
                pause = KeyCode.JoystickButton10,
                buttonA = KeyCode.JoystickButton0,
                buttonB = KeyCode.JoystickButton1,
                buttonX = KeyCode.JoystickButton2,
                buttonY = KeyCode.JoystickButton3,
                L1 = KeyCode.JoystickButton4,
                L2 = PadInputMapping.KeycodeEmpty,
                R1 = KeyCode.JoystickButton5,
                R2 = PadInputMapping.KeycodeEmpty
            },
            //  Google Pixel C with ASUS Controller
            new PadInputMapping()
            {
                padName = "ASUS Gamepad",
                leftStickHorizontal = "joystickAxis1",
                leftStickVertical = "joystickAxis2",
                rightStickHorizontal = "joystickAxis3",
                rightStickVertical = "joystickAxis4",
				
                R2Analog = "joystickAxis12",
                L2Analog = "joystickAxis13",
				
                dPadHorizontal = "joystickAxis5",
                dPadVertical = "joystickAxis6",
                dPadLeft = KeyCode.LeftArrow,
                dPadRight = KeyCode.RightArrow,
                dPadUp = KeyCode.UpArrow,
                dPadDown = KeyCode.DownArrow,
                pause = KeyCode.Escape,
                buttonA = KeyCode.JoystickButton0,
                buttonB = KeyCode.JoystickButton1,
                buttonX = KeyCode.JoystickButton2,
                buttonY = KeyCode.JoystickButton3,
                L1 = KeyCode.JoystickButton4,
                L2 = PadInputMapping.KeycodeEmpty,
                R1 = KeyCode.JoystickButton5,
                R2 = PadInputMapping.KeycodeEmpty
            },
        };
    }
}

/// <summary>
/// The field defaults form the fallback mapping used when no table entry matches, and table entries
/// override only the fields they set.
/// </summary>
public class PadInputMapping
{
    public bool flipHorizontalLeftStick;
    public bool flipHorizontalRightStick;
    public bool flipVerticalLeftStick;
    public bool flipVerticalRightStick;

    /// <summary>
    /// An empty name would match every pad in DetectActiveControllerMapping, because every string
    /// contains the empty string.
    /// </summary>
    public string padName = string.Empty;

    /// <summary>
    /// Marks a trigger with no digital button; L2 and R2 default to it.
    /// </summary>
    public static readonly KeyCode KeycodeEmpty = KeyCode.None;

    public string leftStickHorizontal = "joystickAxis1";
    public string leftStickVertical = "joystickAxis2";

    public string rightStickHorizontal = "joystickAxis3";
    public string rightStickVertical = "joystickAxis4";

    public string dPadHorizontal = "joystickAxis5";
    public string dPadVertical = "joystickAxis6";

    public string R2Analog = "joystickAxis12";
    public string L2Analog = "joystickAxis13";

    public KeyCode leftStickButton = KeyCode.JoystickButton8;
    public KeyCode rightStickButton = KeyCode.JoystickButton9;

    public KeyCode dPadLeft = KeyCode.LeftArrow;
    public KeyCode dPadRight = KeyCode.RightArrow;
    public KeyCode dPadUp = KeyCode.UpArrow;
    public KeyCode dPadDown = KeyCode.DownArrow;

    public KeyCode pause = KeyCode.JoystickButton10;

    public KeyCode buttonA = KeyCode.JoystickButton0;
    public KeyCode buttonB = KeyCode.JoystickButton1;
    public KeyCode buttonX = KeyCode.JoystickButton2;
    public KeyCode buttonY = KeyCode.JoystickButton3;

    public KeyCode L1 = KeyCode.JoystickButton4;
    public KeyCode L2 = PadInputMapping.KeycodeEmpty;
    public KeyCode R1 = KeyCode.JoystickButton5;
    public KeyCode R2 = PadInputMapping.KeycodeEmpty;

    /// <summary>
    /// The d-pad needs strictly more than its zone, while a stick value is zeroed only when
    /// strictly below its zone.
    /// </summary>
    public float dPadDeadZone = 0.05f;
    public float stickDeadZone = 0.05f;
}
