using System.Collections.Generic;
using System.Linq;
using IAP;
using ParkingGame.Gameplay;
using UnityEngine;
using Xunit;

/// <summary>Touch input, buttons, menus and levers on the GUI camera; points are GUI units (pixels from the screen centre).</summary>
public partial class UiTests : FreshGame
{
    static void Touch(TouchPhase phase, float x, float y)
    {
        Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(640f + x, 360f + y) });
        EngineHost.Frame();
    }

    static void Drag(float x, float y, float dx, int steps)
    {
        Touch(TouchPhase.Began, x, y);
        for (int i = 1; i <= steps; i++) Touch(TouchPhase.Moved, x + dx * i / steps, y);
        Touch(TouchPhase.Ended, x + dx, y);
    }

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
        Button button = Scenes.StartGuiScene(Scenes.TapButton);
        List<string> events = Record(button);

        Tap(0f, 0f);
        Tap(150f, 0f);
        Assert.Equal(new[] { "down", "up" }, events);

        events.Clear();
        button.enabled = false;
        Tap(0f, 0f);
        Assert.Equal(new[] { "down" }, events);
    }

    [Fact]
    public void ExtendedColliderTellsADragFromATap()
    {
        List<string> events = Record(Scenes.StartGuiScene(Scenes.DragFilteredButton));

        Drag(0f, 0f, 4f, 2);
        Assert.Equal(new[] { "down", "up" }, events);

        events.Clear();
        Drag(0f, 0f, 100f, 5);
        Assert.Equal(new[] { "down", "cancel" }, events);
    }

    [Fact]
    public void SirenSwitchTogglesOnEachTapAndALevelRestartTurnsItOff()
    {
        SwitchButton button = null;
        Scenes.StartLevel(() => button = Scenes.SirenSwitch());
        GameObject sirenLight = Siren.Instance.light;
        var states = new List<bool>();
        button.StateChange += (state, b) => states.Add(state);
        Assert.False(sirenLight.activeSelf);

        Tap(-540f, 250f);
        Assert.True(button.State);
        Assert.True(sirenLight.activeSelf);
        Tap(-540f, 250f);
        Tap(-540f, 250f);
        Assert.Equal(new[] { true, false, true }, states);

        // The restart button's command.
        ParkingGame.Levels.LevelLoader.LoadLevel("game");
        EngineHost.RunFrames(3);
        Assert.Equal(GameState.WaitingForPlayer, GameManager.Instance.GameState);
        Assert.False(button.State);
        Assert.False(sirenLight.activeSelf);
    }

    [Fact]
    public void ShopButtonPassesWithAnItemElseBuysWithCoins()
    {
        StoreManager store = StoreManager.Instance;
        ConditionalButton button = Scenes.StartGuiScene(() => Scenes.ShopButton(IAPItemID.iap_vehicle_1));
        List<string> events = Record(button);
        store.SetCurrencyCount(6000);
        store.AddGameItems(GameItemID.continue_level, 1);

        Tap(0f, 0f);
        Assert.Equal(new[] { "down", "up" }, events);
        Assert.Equal(6000, store.CurrencyCount);

        // Without the item: the star check fails (no stars needed, item not owned) and opens its popup,
        // then the vehicle is bought with coins and ButtonUp follows a frame later.
        store.UseGameItem(GameItemID.continue_level);
        events.Clear();
        Tap(0f, 0f);
        Assert.Equal(new[] { "down" }, events);
        Assert.Equal("StarsPopup", MenuManager.Instance.CurrentPopupMenu.name);
        EngineHost.RunFrames(2);
        Assert.Equal(new[] { "down", "up" }, events);
        Assert.Equal(1000, store.CurrencyCount);
        Assert.True(store.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_vehicle_1));
    }

    [Fact]
    public void UnlockButtonFallsBackToAVideoWhenThePurchaseFails()
    {
        StoreManager store = StoreManager.Instance;
        AdManager.InitStatic();
        ConditionalButton button = Scenes.StartGuiScene(() => Scenes.UnlockButton(IAPItemID.iap_vehicle_3));
        List<string> events = Record(button);
        GameObject dimmer = DimmManager.Instance.layers[(int)DimmLayer.Everything].gameObject;

        // The purchase's reward video is cancelled, so the crash video is shown instead.
        PluginManager.VideoAdAnswer = VideoAdResult.Canceled;
        Tap(0f, 0f);
        PluginManager.VideoAdAnswer = VideoAdResult.Watched;
        EngineHost.RunSeconds(0.5f);
        Assert.True(dimmer.activeSelf);
        EngineHost.RunSeconds(0.7f);
        Assert.Equal(new[] { "down" }, events);
        EngineHost.RunSeconds(1.2f);
        Assert.Equal(new[] { "down", "up" }, events);
        Assert.False(store.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_vehicle_3));
        Assert.False(dimmer.activeSelf);

        // A watched reward video buys the item.
        Tap(0f, 0f);
        EngineHost.RunSeconds(1.2f);
        Assert.Equal(new[] { "down", "up", "down", "up" }, events);
        Assert.True(store.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_vehicle_3));
    }

    [Fact]
    public void MenuStackOpensClosesAndGoesBack()
    {
        MenuManager menus = MenuManager.Instance;
        MenuWindow a = null, b = null;
        MenuWindow p = Scenes.StartGuiScene(() =>
        {
            a = Scenes.SlidingMenu("A", MenuWindowType.Content);
            b = Scenes.SlidingMenu("B", MenuWindowType.Content);
            return Scenes.SlidingMenu("P", MenuWindowType.PopupWindow);
        });
        var log = new List<string>();
        menus.MenuOpen += m => log.Add("open " + m.name);
        menus.MenuOpened += m => log.Add("opened " + m.name);
        menus.MenuClose += m => log.Add("close " + m.name);
        menus.MenuClosed += m => log.Add("closed " + m.name);
        Assert.Equal(1280f, a.transform.localPosition.x);

        menus.OpenMenu("A");
        EngineHost.RunSeconds(1f);
        menus.OpenMenu("B");
        menus.OpenMenu("P");
        EngineHost.RunSeconds(1f);
        Assert.Equal(new object[] { b, p, MenuWindow.MenuState.Closed, 1280f, 0f }, new object[] { menus.CurrentMenu, menus.CurrentPopupMenu, a.CurrentMenuState, a.transform.localPosition.x, b.transform.localPosition.x });

        menus.CloseLastPopup();
        menus.GoBack();
        EngineHost.RunSeconds(1f);
        Assert.Same(a, menus.CurrentMenu);
        Assert.Null(menus.CurrentPopupMenu);
        Assert.Equal(new object[] { MenuWindow.MenuState.Open, MenuWindow.MenuState.Closed, 0f, 1280f }, new object[] { a.CurrentMenuState, b.CurrentMenuState, a.transform.localPosition.x, b.transform.localPosition.x });
        Assert.Equal(new[] { "open A", "opened A", "close A", "open B", "open P", "closed A", "opened B", "opened P",
            "close P", "close B", "open A", "closed P", "closed B", "opened A" }, log);
    }

    [Fact]
    public void ThrottleLeverFeedsThrottleAndBrakes()
    {
        // The level's pedal lever stands at 540, -160 and reaches 150 either way.
        Play("level01");

        Touch(TouchPhase.Began, 540f, -160f);
        Touch(TouchPhase.Moved, 540f, -10f);
        EngineHost.RunSeconds(1f);
        Assert.True(PlayerInput.Instance.Throttle > 0.6f);
        Assert.Equal(0f, PlayerInput.Instance.Brakes);

        Touch(TouchPhase.Moved, 540f, -310f);
        EngineHost.RunSeconds(1f);
        Assert.True(PlayerInput.Instance.Brakes > 0.9f);
        Assert.Equal(0f, PlayerInput.Instance.Throttle);
        Assert.Equal(-310f, GameObject.Find("ThrottleLever").transform.Find("Lever").position.y, 3);
    }

    [Fact]
    public void SelectorStepsByTapSideAndBySwipe()
    {
        EnablingStateControll selector = Scenes.StartGuiScene(Scenes.Selector);

        Tap(50f, 0f);
        Assert.Equal(2, selector.State);
        Assert.True(selector.states[2].activeSelf);
        Assert.False(selector.states[1].activeSelf);
        Tap(50f, 0f);
        Assert.Equal(2, selector.State);
        Drag(50f, 0f, -40f, 4);
        Assert.Equal(1, selector.State);
        Tap(-50f, 0f);
        Assert.Equal(0, selector.State);
        Assert.True(selector.states[0].activeSelf);
    }

    [Fact]
    public void PagedListSnapsToAPageAndAFlickTurnsOne()
    {
        SlideList list = Scenes.StartGuiScene(Scenes.PagedList);
        list.AddElementRange(new List<ListElement> { Scenes.Page("Page0"), Scenes.Page("Page1"), Scenes.Page("Page2") });
        ListElement focus = null;
        list.FocusChange += element => focus = element;

        // 250 px left, the last 10 px slowly (10 px/s): the nearest page.
        Touch(TouchPhase.Began, 0f, 0f);
        Touch(TouchPhase.Moved, -240f, 0f);
        EngineHost.RunSeconds(1f);
        Touch(TouchPhase.Moved, -250f, 0f);
        Touch(TouchPhase.Ended, -250f, 0f);
        EngineHost.RunSeconds(1f);
        Assert.Equal(-400f, list.parent.localPosition.x, 1);
        Assert.Equal("Page1", focus.name);

        // 100 px in two frames, faster than 30 px/s: a flick to the next page.
        Drag(0f, 0f, -100f, 2);
        EngineHost.RunSeconds(1f);
        Assert.Equal(-800f, list.parent.localPosition.x, 1);

        list.SetCurrentElement(0, false);
        Assert.Equal(0f, list.parent.localPosition.x);
        Assert.Equal("Page0", focus.name);
    }

    [Fact]
    public void SliderAndDynamicPadFollowTheFinger()
    {
        DragSlider slider = Scenes.StartGuiScene(Scenes.SliderAndDpad);
        DynamicDpad dpad = Object.FindObjectOfType<DynamicDpad>();
        var values = new List<float>();
        slider.ValueChanged += values.Add;

        Touch(TouchPhase.Began, 100f, 0f);
        Touch(TouchPhase.Moved, -100f, 0f);
        Assert.Equal(new[] { 0.75f, 0.25f }, values.Select(v => Mathf.Round(v * 100f) / 100f));
        Assert.Equal(-100f, slider.knob.position.x, 2);
        Assert.False(dpad.HasTouch);
        Touch(TouchPhase.Ended, -100f, 0f);

        Touch(TouchPhase.Began, -440f, -260f);
        Touch(TouchPhase.Moved, -415f, -260f);
        Assert.Equal(new Vector2(0.5f, 0f), dpad.Axes);
        Touch(TouchPhase.Ended, -415f, -260f);
        EngineHost.Frame();
        Assert.False(dpad.HasTouch);
    }

    [Fact]
    public void GamepadIsFoundMappedReadAndLost()
    {
        Scenes.StartGuiScene(Scenes.Pad);
        var events = new List<string>();
        PadInput.PadConnected += () => events.Add("connected");
        PadInput.PadDisconnected += () => events.Add("disconnected");

        Input.SetJoystickNames("", "MOGA Pro");
        EngineHost.RunSeconds(1.5f);
        Assert.True(PadInput.padInputData.padConnected);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        Input.SetKey(KeyCode.JoystickButton0, true);
        Input.SetAxis("joystickAxis1", 0.5f);
        Input.SetAxis("joystickAxis2", 0.03f);
        EngineHost.Frame();
        Assert.True(PadInput.padInputData.buttonAPress && PadInput.padInputData.buttonA);
        Assert.Equal(new Vector2(0.5f, 0f), PadInput.padInputData.leftStick);
        EngineHost.Frame();
        Assert.False(PadInput.padInputData.buttonAPress);

        Input.SetJoystickNames();
        EngineHost.RunSeconds(1.5f);
        Assert.False(PadInput.padInputData.padConnected);
        Assert.Equal(new[] { "connected", "disconnected" }, events);
    }
}
