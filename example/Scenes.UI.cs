using System;
using IAP;
using ParkingGame.Gameplay;
using UnityEngine;

/// <summary>GUI scenes: touch controls, menus, messages, layout and labels, in GUI units (pixels from the screen centre).</summary>
public static partial class Scenes
{
    /// <summary>Registers a scene holding the GUI camera and what build adds, starts it and returns what build made.</summary>
    public static T StartGuiScene<T>(Func<T> build)
    {
        T made = default(T);
        Layers();
        EngineHost.RegisterScene("gui", () => { GuiCamera(true); made = build(); });
        EngineHost.Start("gui");
        return made;
    }

    /// <summary>A blank shape of the given size, so its renderer has bounds.</summary>
    static GameObject Quad(string name, Transform parent, float x, float y, float width, float height)
    {
        GameObject go = Shape(Obj(name, parent), Vector3.zero, new Vector3(width, height, 0f));
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>A move animation between two local positions.</summary>
    static GameObjectAnimation Tween(GameObject go, Vector3 from, Vector3 to, float time)
    {
        GameObjectAnimation animation = go.AddComponent<GameObjectAnimation>();
        animation.animationTime = time;
        animation.animationData = new[] { new AnimationData { isUsed = true, positionFrom = from, positionTo = to } };
        return animation;
    }

    /// <summary>A level's GameManager for the GUI to subscribe to, which loads no level.</summary>
    static void IdleGameManager()
    {
        Add<GameManager>("GameManager").enabled = false;
    }

    public static Button TapButton()
    {
        Button button = Gui<Button>("Button", null, 0f, 0f, 100f, 100f);
        button.buttonAnimationType = Button.ButtonAnimationType.None;
        return button;
    }

    /// <summary>A full-screen button on the extended collider, which tells a drag from a tap.</summary>
    public static Button DragFilteredButton()
    {
        return Gui<ExtendedObserverCollider>("BigButton", null, 0f, 0f, 1280f, 720f).gameObject.AddComponent<Button>();
    }

    /// <summary>The siren switch on the level's HUD (top left): a SwitchButton with its ToggleSirenCommand, and a siren with a light.</summary>
    public static SwitchButton SirenSwitch()
    {
        Add<Siren>("Siren").light = Obj("SirenLight", null);
        SwitchButton button = Gui<SwitchButton>("SirenButton", GameObject.Find("GUICamera").transform, -540f, 250f, 100f, 100f);
        button.gameObject.AddComponent<ToggleSirenCommand>();
        return button;
    }

    /// <summary>The screen dimmer, its layers in DimmLayer order.</summary>
    static void Dimmer()
    {
        DimmManager dimmer = Add<DimmManager>("Dimmer");
        dimmer.layers = new GameObjectAnimation[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject layer = Quad(((DimmLayer)i).ToString(), dimmer.transform, 0f, 0f, 1280f, 720f);
            dimmer.layers[i] = Tween(layer, Vector3.zero, Vector3.zero, 0.25f);
            layer.SetActive(false);
        }
    }

    static ConditionalButton OrButton(string name)
    {
        Dimmer();
        ConditionalButton button = Gui<ConditionalButton>(name, null, 0f, 0f, 100f, 100f);
        button.logicMerger = ConditionalButton.ConditionLogicMerger.OR;
        button.conditionFullfiledAction = ConditionalButton.ConditionFullfiledAction.Immediate;
        return button;
    }

    /// <summary>A buy button: passes with a held game item, else with the item owned (or opens "StarsPopup"), else buys it with coins.</summary>
    public static ConditionalButton ShopButton(IAPItemID item)
    {
        SlidingMenu("StarsPopup", MenuWindowType.PopupWindow);
        ConditionalButton button = OrButton("ShopButton");
        button.gameObject.AddComponent<GameItemCondition>().conditionPriority = 0;
        StarOrIAPCondition stars = button.gameObject.AddComponent<StarOrIAPCondition>();
        stars.conditionPriority = 1;
        stars.itemID = item;
        stars.menuPopupName = "StarsPopup";
        CurrencyOnlyCondition coins = button.gameObject.AddComponent<CurrencyOnlyCondition>();
        coins.conditionPriority = 2;
        coins.itemID = item;
        return button;
    }

    /// <summary>An unlock button: the item bought (paid by a reward video), or else a watched crash video.</summary>
    public static ConditionalButton UnlockButton(IAPItemID item)
    {
        ConditionalButton button = OrButton("UnlockButton");
        button.gameObject.AddComponent<IAPCondition>().itemID = item;
        button.gameObject.AddComponent<WatchVideoAdCondition>().conditionPriority = 1;
        return button;
    }

    /// <summary>A menu window that slides in from the right (x = 1280) to where it stands.</summary>
    public static MenuWindow SlidingMenu(string name, MenuWindowType type)
    {
        MenuWindow menu = Window(name);
        menu.windowType = type;
        GameObjectAnimation animation = Tween(menu.gameObject, new Vector3(1280f, 0f, 0f), Vector3.zero, 0.5f);
        animation.animationData[0].positionToType = AnimationData.PositionType.CurrentPosition;
        animation.actionOnAwake = GameObjectAnimation.ActionOnAwake.Rewind;
        return menu;
    }

    /// <summary>The level's messages: a MessageManager over a MessageDisplayManager with two labels, each with a 32x32 warning icon.</summary>
    public static MessageManager Messages()
    {
        IdleGameManager();
        MessageDisplayManager display = Add<MessageDisplayManager>("MessageDisplayManager");
        display.transform.position = new Vector3(0f, 100f, 0f);
        for (int i = 0; i < 2; i++)
        {
            MessageLabel label = Obj("MessageLabel" + i, display.transform, typeof(exSpriteFont), typeof(Label), typeof(MessageLabel)).GetComponent<MessageLabel>();
            label.icons = new[] { Quad("WarningIcon", label.transform, 0f, 0f, 32f, 32f) };
            label.icons[0].SetActive(false);
        }
        return Add<MessageManager>("MessageManager");
    }

    /// <summary>An object moved from x 0 to 10 in 0.5 s (EaseOutExpo).</summary>
    public static GameObjectAnimation Slide(AnimationContainers.TimeMode timeMode, GameObjectAnimation.AnimationWrapMode wrapMode)
    {
        GameObjectAnimation animation = Tween(Obj("Slide", null), Vector3.zero, new Vector3(10f, 0f, 0f), 0.5f);
        animation.timeMode = timeMode;
        animation.wrapMode = wrapMode;
        return animation;
    }

    /// <summary>A 100x100 element cornered top left 10 from the edges, a box collider and a border stretched to the screen less 10 a side, and a 640 wide background.</summary>
    public static CorneredElement ScreenLayout()
    {
        CorneredElement corner = Gui<CorneredElement>("Corner", null, 0f, 0f, 100f, 100f);
        corner.screenEdgePosition = ScreenEdgePosition.TopLeft;
        corner.placeByCollider = true;
        corner.margin = new Vector2(10f, 10f);
        Gui<StretchBoxColliderToScreen>("Stretched", null, 0f, 0f).margin = new Vector2(10f, 10f);
        Add<exSpriteBorder>("Border").gameObject.AddComponent<StretchBorderToScreen>().margin = new Vector2(10f, 10f);
        Quad("Background", null, 0f, 0f, 640f, 400f).AddComponent<StretchBackgroundToScreen>();
        return corner;
    }

    /// <summary>A 300x100 grid of the children B, A, C, each a 100x100 BoundsObject.</summary>
    public static PlaceChildrenOnGrid ChildrenGrid()
    {
        PlaceChildrenOnGrid grid = Gui<PlaceChildrenOnGrid>("Grid", null, 0f, 0f, 300f, 100f);
        foreach (string name in new[] { "B", "A", "C" })
        {
            Quad(name, grid.transform, 0f, 0f, 100f, 100f).AddComponent<BoundsObject>();
        }
        return grid;
    }

    /// <summary>The game-mode buttons Mode1..Mode3 (100x100) in a 300x100 area ordered remotely, with the app's initializer.</summary>
    public static PlaceChildrenReorderedOnGrid ModeButtonsGrid()
    {
        Add<ApplicationInitialization>("ApplicationInitializer");
        PlaceChildrenReorderedOnGrid grid = Quad("GameModes", null, 0f, 0f, 300f, 100f).AddComponent<PlaceChildrenReorderedOnGrid>();
        for (int i = 1; i <= 3; i++)
        {
            Quad("Mode" + i, grid.transform, 0f, 0f, 100f, 100f).AddComponent<BoundsObject>();
        }
        return grid;
    }

    /// <summary>A horizontal paged list, 400x200 visible.</summary>
    public static SlideList PagedList()
    {
        SlideList list = Gui<SlideList>("SlideList", null, 0f, 0f, 400f, 200f);
        list.visibleArea = new Vector2(400f, 200f);
        list.alignment = Alignment.Horizontal;
        list.direction = Direction.Forward;
        list.movementBounds = SlideList.ElementMovementBounds.ListBounds;
        return list;
    }

    /// <summary>A 400x200 page for a SlideList.</summary>
    public static ListElement Page(string name)
    {
        ListElement page = Quad(name, null, 0f, 0f, 400f, 200f).AddComponent<ListElement>();
        page.size = new Vector2(400f, 200f);
        return page;
    }

    /// <summary>A 300x100 selector of three states (default 1), each showing its own object.</summary>
    public static EnablingStateControll Selector()
    {
        EnablingStateControll selector = Gui<EnablingStateControll>("Selector", null, 0f, 0f, 300f, 100f);
        selector.maxState = 2;
        selector.defaultState = 1;
        selector.states = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            selector.states[i] = Obj("State" + i, selector.transform);
        }
        return selector;
    }

    /// <summary>The "Credits" menu and its roll of three lines, 40 apart.</summary>
    public static Credits CreditsRoll()
    {
        Credits credits = Add<Credits>("CreditsRoll", SlidingMenu("Credits", MenuWindowType.Content).transform);
        credits.creditsSpeed = 100f;
        credits.hidingDistance = 20f;
        credits.parent = Obj("Lines", credits.transform).transform;
        for (int i = 0; i < 3; i++)
        {
            exSpriteFont line = Font("Line" + i, credits.parent);
            line.transform.localPosition = new Vector3(0f, -40f * i, 0f);
            line.text = "Credit line " + i;
        }
        return credits;
    }

    /// <summary>The store's labels: a counter of "continue" items and the coin price of the second vehicle.</summary>
    public static DisplayGameItemCount StoreLabels()
    {
        DisplayIAPCurrencyCost cost = Obj("VehiclePrice", null, typeof(exSpriteFont), typeof(Label), typeof(DisplayIAPCurrencyCost)).GetComponent<DisplayIAPCurrencyCost>();
        cost.itemID = IAPItemID.iap_vehicle_2;
        DisplayGameItemCount items = Add<DisplayGameItemCount>("ContinueItems");
        items.itemID = GameItemID.continue_level;
        items.itemCountDisplay = Obj("ContinueCount", null, typeof(exSpriteFont), typeof(Label), typeof(DisplayItemCount)).GetComponent<DisplayItemCount>();
        return items;
    }

    /// <summary>A 400x100 slider from x -200 to 200, and a dynamic pad on the left half of the screen.</summary>
    public static DragSlider SliderAndDpad()
    {
        Add<DynamicDpad>("Dpad");
        DragSlider slider = Gui<DragSlider>("Slider", null, 0f, 0f, 400f, 100f);
        slider.knob = Obj("Knob", slider.transform).transform;
        slider.valueMin = Obj("Min", slider.transform).transform;
        slider.valueMin.localPosition = new Vector3(-200f, 0f, 0f);
        slider.valueMax = Obj("Max", slider.transform).transform;
        slider.valueMax.localPosition = new Vector3(200f, 0f, 0f);
        return slider;
    }

    public static PadInput Pad()
    {
        return Add<PadInput>("PadInput");
    }
}
