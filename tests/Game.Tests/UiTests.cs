/*
 * Drives the GUI with synthetic touches and checks buttons, switches, the menu stack, the throttle
 * lever, the settings selector, the mission list and a gamepad. Touch turns centre-based GUI
 * coordinates into pixels of a 1280 by 720 screen and runs one frame for each touch. Drag builds a
 * Began, evenly spaced Moved and an Ended from Touch, and Record logs a button's down, up and
 * cancel events in the order they fire. The rest of this partial class, the display tests, uses
 * the same helpers.
 */
using System.Collections.Generic;
using System.Linq;
using IAP;
using ParkingGame.Gameplay;
using UnityEngine;
using Xunit;

/// <summary>Touch input, buttons, menus and levers on the GUI camera; points are GUI units (pixels from the screen centre).</summary>
public partial class UiTests : FreshGame
{
    /// <summary>
    /// Adds half the screen size, so (0, 0) is the screen centre; e.g. (-540, 250) becomes pixel
    /// (100, 610). The frame after each touch lets it be handled before the next one is set.
    /// </summary>
    static void Touch(TouchPhase phase, float x, float y)
    {
        Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(640f + x, 360f + y) });
        EngineHost.Frame();
    }

    /// <summary>
    /// Moves in equal steps along x only; e.g. dx 100 in 5 steps moves through 20, 40, 60, 80 and
    /// 100, then ends at 100. That is steps plus two frames in all.
    /// </summary>
    static void Drag(float x, float y, float dx, int steps)
    {
        Touch(TouchPhase.Began, x, y);
        for (int i = 1; i <= steps; i++) Touch(TouchPhase.Moved, x + dx * i / steps, y);
        Touch(TouchPhase.Ended, x + dx, y);
    }

    /// <summary>
    /// The handlers stay attached to the button, so the list keeps growing until a test clears it.
    /// </summary>
    static List<string> Record(Button button)
    {
        var events = new List<string>();
        button.ButtonDown += b => events.Add("down");
        button.ButtonUp += b => events.Add("up");
        button.ButtonCancel += b => events.Add("cancel");
        return events;
    }

    [Fact]
    public void TapOnAButtonRaisesDownAndUpButNoUpWhileDisabled()
    {
        StartGame();
        Button button = GameObject.Find("PlayButton").GetComponent<Button>();
        List<string> events = Record(button);

        // The first tap on the play button gives down and up. The second tap, 150 units to its
        // right, adds no event.
        Tap(0f, -200f);
        Tap(150f, -200f);
        Assert.Equal(new[] { "down", "up" }, events);

        // Back in the main menu, the disabled button still goes down but never up.
        Press(KeyCode.Escape);
        events.Clear();
        // A disabled button still raises down on a tap but gives no up.
        button.enabled = false;
        Tap(0f, -200f);
        Assert.Equal(new[] { "down" }, events);
    }

    [Fact]
    public void AMissionButtonTellsADragFromATap()
    {
        StartGame();
        Program.Tap("PlayButton");
        EngineHost.RunFrames(3);
        List<string> events = Record(GameObject.Find("level01").GetComponent<Button>());

        // A 100-unit drag over five frames is taken as a drag: after a second the press ends in a
        // cancel, not an up.
        Drag(0f, 0f, 100f, 5);
        EngineHost.RunSeconds(1f);
        Assert.Equal(new[] { "down", "cancel" }, events);

        events.Clear();
        // A 4-unit move over two frames still counts as a tap.
        Drag(0f, 0f, 4f, 2);
        Assert.Equal(new[] { "down", "up" }, events);
    }

    [Fact]
    public void SirenSwitchTogglesOnEachTapAndALevelRestartTurnsItOff()
    {
        Play("level10");
        SwitchButton button = GameObject.Find("SirenButton").GetComponent<SwitchButton>();
        var states = new List<bool>();
        button.StateChange += (state, b) => states.Add(state);
        Assert.False(Siren.Instance.light.activeSelf);

        // The siren switch sits at (-540, 250), near the top-left corner. Each tap flips its state
        // and the siren light with it.
        Tap(-540f, 250f);
        Assert.True(button.State);
        Assert.True(Siren.Instance.light.activeSelf);
        Tap(-540f, 250f);
        Tap(-540f, 250f);
        // Three taps give on, off and on; every tap raises one state change.
        Assert.Equal(new[] { true, false, true }, states);

        // The restart button's command.
        ParkingGame.Levels.LevelLoader.LoadLevel("game");
        EngineHost.RunFrames(3);
        // After the reload the level waits for the player again, with the switch and light off.
        Assert.Equal(GameState.WaitingForPlayer, GameManager.Instance.GameState);
        Assert.False(button.State);
        Assert.False(Siren.Instance.light.activeSelf);
    }

    [Fact]
    public void MenuStackOpensClosesAndGoesBack()
    {
        StartGame();
        MenuManager menus = MenuManager.Instance;
        MenuWindow a = menus.GetMenu("GameMode"), b = menus.GetMenu("Settings"), p = menus.GetMenu("StarsPopup");
        var log = new List<string>();
        menus.MenuOpen += m => log.Add("open " + m.name);
        menus.MenuOpened += m => log.Add("opened " + m.name);
        menus.MenuClose += m => log.Add("close " + m.name);
        menus.MenuClosed += m => log.Add("closed " + m.name);
        // Menus that are not open wait off screen at 1280.
        Assert.Equal(1280f, a.transform.localPosition.x);

        menus.OpenMenu("GameMode");
        EngineHost.RunSeconds(1f);
        // Settings and the popup are opened in the same frame; the popup opens over Settings
        // without closing it.
        menus.OpenMenu("Settings");
        menus.OpenMenu("StarsPopup");
        EngineHost.RunSeconds(1f);
        // Opening Settings closed GameMode and slid it back to 1280, while Settings rests at the
        // centre.
        Assert.Equal(new object[] { b, p, MenuWindow.MenuState.Closed, 1280f, 0f }, new object[] { menus.CurrentMenu, menus.CurrentPopupMenu, a.CurrentMenuState, a.transform.localPosition.x, b.transform.localPosition.x });

        // Closes the popup and goes back in the same frame, so both slides run together.
        menus.CloseLastPopup();
        menus.GoBack();
        EngineHost.RunSeconds(1f);
        Assert.Same(a, menus.CurrentMenu);
        Assert.Null(menus.CurrentPopupMenu);
        Assert.Equal(new object[] { MenuWindow.MenuState.Open, MenuWindow.MenuState.Closed, 0f, 1280f }, new object[] { a.CurrentMenuState, b.CurrentMenuState, a.transform.localPosition.x, b.transform.localPosition.x });
        // Open and close fire at once, in call order. Opened and closed follow only when the
        // slides end, so the events of overlapping moves interleave.
        Assert.Equal(new[] { "close MainMenu", "open GameMode", "closed MainMenu", "opened GameMode", "close GameMode", "open Settings", "open StarsPopup",
            "closed GameMode", "opened Settings", "opened StarsPopup", "close StarsPopup", "close Settings", "open GameMode", "closed StarsPopup", "closed Settings", "opened GameMode" }, log);
    }

    [Fact]
    public void ThrottleLeverFeedsThrottleAndBrakes()
    {
        // The level's pedal lever stands at 540, -160 and reaches 150 either way.
        Play("level01");

        // Pushing the lever up by its full 150 reach.
        Touch(TouchPhase.Began, 540f, -160f);
        Touch(TouchPhase.Moved, 540f, -10f);
        EngineHost.RunSeconds(1f);
        // After a second the throttle is above 0.6 and the brakes stay at zero.
        Assert.True(PlayerInput.Instance.Throttle > 0.6f);
        Assert.Equal(0f, PlayerInput.Instance.Brakes);

        // Pulling 150 below the rest point switches to braking and zeroes the throttle.
        Touch(TouchPhase.Moved, 540f, -310f);
        EngineHost.RunSeconds(1f);
        Assert.True(PlayerInput.Instance.Brakes > 0.9f);
        Assert.Equal(0f, PlayerInput.Instance.Throttle);
        // The knob's world y equals the touch's GUI y, so it follows the finger to the bottom of
        // its reach.
        Assert.Equal(-310f, GameObject.Find("ThrottleLever").transform.Find("Lever").position.y, 3);
    }

    [Fact]
    public void TheSettingsSelectorStepsByTapSideAndBySwipe()
    {
        StartGame();
        Press(KeyCode.Menu);
        EngineHost.RunSeconds(1f);
        EnablingStateControll selector = GameObject.Find("Selector").GetComponent<EnablingStateControll>();

        // A tap right of the selector's centre steps it up from 1 to 2. Only the game object for
        // the current state stays active.
        Tap(50f, -200f);
        Assert.Equal(2, selector.State);
        Assert.True(selector.states[2].activeSelf);
        Assert.False(selector.states[1].activeSelf);
        // At the top state a further right tap leaves it at 2, with no wrap to 0.
        Tap(50f, -200f);
        Assert.Equal(2, selector.State);
        // A 40-unit swipe to the left steps down by one, like a tap on the left side.
        Drag(50f, -200f, -40f, 4);
        Assert.Equal(1, selector.State);
        Tap(-50f, -200f);
        Assert.Equal(0, selector.State);
        Assert.True(selector.states[0].activeSelf);
    }

    [Fact]
    public void TheMissionListSnapsToAPageAndAFlickTurnsOne()
    {
        StartGame();
        Program.Tap("PlayButton");
        EngineHost.RunFrames(3);
        SlideList list = GameObject.Find("MissionList").GetComponent<SlideList>();
        ListElement focus = null;
        list.FocusChange += element => focus = element;

        // 600 px left, the last 10 px slowly (10 px/s): the nearest page.
        Touch(TouchPhase.Began, 400f, 0f);
        Touch(TouchPhase.Moved, -190f, 0f);
        EngineHost.RunSeconds(1f);
        Touch(TouchPhase.Moved, -200f, 0f);
        Touch(TouchPhase.Ended, -200f, 0f);
        EngineHost.RunSeconds(1f);
        // Pages are 1000 units wide. 600 units is past half a page, so the slow release snaps to
        // the next page, level02.
        Assert.Equal(-1000f, list.parent.localPosition.x, 1);
        Assert.Equal("level02", focus.name);

        // 100 px in two frames, faster than 30 px/s: a flick to the next page.
        Drag(400f, 0f, -100f, 2);
        EngineHost.RunSeconds(1f);
        // The flick turns one more page, to -2000 and level03, although 100 units alone is far
        // short of half a page.
        Assert.Equal(-2000f, list.parent.localPosition.x, 1);
        Assert.Equal("level03", focus.name);
    }

    [Fact]
    public void GamepadIsFoundMappedReadAndLost()
    {
        StartGame();
        var events = new List<string>();
        PadInput.PadConnected += () => events.Add("connected");
        PadInput.PadDisconnected += () => events.Add("disconnected");

        // A non-empty second joystick name is enough for the pad to be found on the next check,
        // within 1.5 s.
        Input.SetJoystickNames("", "MOGA Pro");
        EngineHost.RunSeconds(1.5f);
        Assert.True(PadInput.padInputData.padConnected);
        // While a pad is connected, the screen is kept from sleeping.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        Input.SetKey(KeyCode.JoystickButton0, true);
        Input.SetAxis("joystickAxis1", 0.5f);
        // 0.03 on the second axis reads as 0, while 0.5 on the first passes through unchanged.
        Input.SetAxis("joystickAxis2", 0.03f);
        EngineHost.Frame();
        // In the first frame the button is down, both the press flag and the held flag are set.
        Assert.True(PadInput.padInputData.buttonAPress && PadInput.padInputData.buttonA);
        Assert.Equal(new Vector2(0.5f, 0f), PadInput.padInputData.leftStick);
        EngineHost.Frame();
        // The press flag lasts one frame only.
        Assert.False(PadInput.padInputData.buttonAPress);

        // Clearing the names makes the pad count as lost within 1.5 s; connect and disconnect each
        // fire once.
        Input.SetJoystickNames();
        EngineHost.RunSeconds(1.5f);
        Assert.False(PadInput.padInputData.padConnected);
        Assert.Equal(new[] { "connected", "disconnected" }, events);
    }
}
