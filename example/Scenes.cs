using System;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Waypoints;
using UnityEngine;

/// <summary>Scene builders: each creates a scene's objects from the project's classes and sets their inspector fields.</summary>
public static partial class Scenes
{
    /// <summary>Vehicle prefab names: the config gives Vehicle0 to Vehicle9.</summary>
    const int VehicleCount = 10;

    const int VehicleLayer = 8, GuiLayer = 10;

    /// <summary>
    /// The program's scenes, each with its area parts: the graphics quality on loading; the menu's services and
    /// music; the dimmer, keys and settings in common; in the game the level's services and menus, the traffic, the
    /// chase camera with its view buttons, the level intro, the switches of single vehicles, the rest of the HUD and the
    /// level's managers, the time rewind, the story, the crash menus and the end screen's next-mission buttons; the
    /// sceneries of the city (with its roads and solid objects), the harbour, the heliport, the airstrip and the
    /// airfield; the demo of the test cars; the vehicles of every kind and the level elements.
    /// </summary>
    public static void RegisterAll()
    {
        Layers();
        EngineHost.RegisterScene("loading", () => { Loading(); GraphicsQuality(); });
        EngineHost.RegisterScene("menu", () => { Menu(); MenuServices(); Audio(); MissionMenu(); });
        EngineHost.RegisterScene("common", () => { Common(); CommonServices(); LoadingHint(); StandaloneHelpers(); });
        EngineHost.RegisterScene("garage", () => { });
        EngineHost.RegisterScene("empty", () => { });
        EngineHost.RegisterScene("game", () =>
        {
            Game();
            GameServices();
            NextMissionButtons();
            GameMenus();
            TrafficManagers();
            CameraRig();
            ViewButtons();
            IntroCamera();
            CameraTargetButtons();
            VehicleSwitches();
            LevelHud(Hud());
            LevelManagers();
            TimeRewind();
            Story();
            CrashMenus();
        });
        EngineHost.RegisterScene("game_city", () =>
        {
            City();
            CityRoads();
            CitySolidObjects();
        });
        EngineHost.RegisterScene("game_harbour", Harbour);
        EngineHost.RegisterScene("game_heliport", Heliport);
        EngineHost.RegisterScene("game_airstrip", Airstrip);
        EngineHost.RegisterScene("game_airfield", Airfield);
        EngineHost.RegisterScene("demo", Demo);
        for (int i = 0; i < VehicleCount; i++)
        {
            string name = "Vehicle" + i;
            Func<GameObject> build = Vehicles[i];
            EngineHost.RegisterPrefab("Prefabs/Vehicles/" + name, () => { GameObject vehicle = build(); vehicle.name = name; return vehicle; });
        }
        EngineHost.RegisterPrefab("Prefabs/Levels/ParkingPlace", ParkingPlace);
        EngineHost.RegisterPrefab("Prefabs/Levels/Waypoint", Waypoint);
        EngineHost.RegisterPrefab("Prefabs/Particles/waypoint", () => Obj("waypoint", null, typeof(WaypointVisual)));
        EngineHost.RegisterPrefab("Prefabs/Levels/TrafficRoutes", TrafficRoutes);
        EngineHost.RegisterPrefab("Prefabs/Levels/TrafficGroupTrigger", TrafficTrigger);
        EngineHost.RegisterPrefab("Prefabs/Levels/RoadSigns", RoadSigns);
        EngineHost.RegisterPrefab("Prefabs/Levels/HintsTrigger", HintsTrigger);
        EngineHost.RegisterPrefab("Prefabs/Levels/Checkpoint", Checkpoint);
        EngineHost.RegisterPrefab("Prefabs/Levels/Seller", Seller);
        EngineHost.RegisterPrefab("Prefabs/Levels/Spectator", Spectator);
        EngineHost.RegisterPrefab("Prefabs/Levels/Cargo", Cargo);
        LevelElements();
    }

    /// <summary>The project's layer table; in its physics settings the GUI's touch boxes do not touch vehicles or the planes' wheels.</summary>
    public static void Layers()
    {
        EngineHost.SetLayerName(VehicleLayer, "Vehicle");
        EngineHost.SetLayerName(9, "IgnoreVehicleCollisions");
        EngineHost.SetLayerName(GuiLayer, "GUI");
        EngineHost.SetLayerName(11, "GUIInvisible");
        EngineHost.SetLayerName(12, "Camera");
        Physics.IgnoreLayerCollision(VehicleLayer, GuiLayer);
        Physics.IgnoreLayerCollision(WheelsLayer, GuiLayer);
    }

    // ---- helpers ----

    /// <summary>An object with the given components, under the parent if one is given.</summary>
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>An object with the component (and those it requires).</summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>A GUI object at a position in GUI units (pixels from the screen centre) with a touch box of the size, on the "GUI" layer.</summary>
    public static T Gui<T>(string name, Transform parent, float x, float y, float width = 200f, float height = 80f) where T : Component
    {
        T component = Add<T>(name, parent);
        component.gameObject.layer = GuiLayer;
        component.transform.localPosition = new Vector3(x, y, 0f);
        BoxCollider box = component.GetComponent<BoxCollider>() ?? component.gameObject.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1f);
        return component;
    }

    /// <summary>The four wheel colliders of a 4 m car under it: front left, front right, back left, back right.</summary>
    static System.Collections.Generic.List<WheelCollider> WheelColliders(Transform car)
    {
        var wheels = new System.Collections.Generic.List<WheelCollider>();
        foreach (Vector3 p in new[] { new Vector3(-0.8f, 0.5f, 1.4f), new Vector3(0.8f, 0.5f, 1.4f), new Vector3(-0.8f, 0.5f, -1.4f), new Vector3(0.8f, 0.5f, -1.4f) })
        {
            WheelCollider wheel = Add<WheelCollider>("Wheel", car);
            wheel.transform.localPosition = p;
            wheels.Add(wheel);
        }
        return wheels;
    }

    static MenuWindow Window(string name, bool isDefault = false)
    {
        MenuWindow menu = Add<MenuWindow>(name);
        menu.isDefault = isDefault;
        return menu;
    }

    /// <summary>
    /// A menu window with buttons. Closed, it waits behind the GUI camera, so they take no touch; opened, it comes to
    /// its place at once (in 0.01 s of real time). The default menu starts open in its place.
    /// </summary>
    static MenuWindow HidingWindow(string name, bool isDefault = false)
    {
        MenuWindow menu = Window(name, isDefault);
        GameObjectAnimation slide = Tween(menu.gameObject, new Vector3(0f, 0f, -1000f), Vector3.zero, 0.01f);
        slide.animationData[0].positionToType = AnimationData.PositionType.CurrentPosition;
        slide.actionOnAwake = isDefault ? GameObjectAnimation.ActionOnAwake.None : GameObjectAnimation.ActionOnAwake.Rewind;
        slide.timeMode = AnimationContainers.TimeMode.RealTime;
        return menu;
    }

    /// <summary>The orthographic GUI camera: one unit is one pixel of the 1280x720 screen, the centre at 0,0.</summary>
    static Camera GuiCamera(bool main)
    {
        Camera cam = Add<Camera>("GUICamera");
        cam.gameObject.AddComponent<DragObserver>();
        cam.orthographic = true;
        cam.orthographicSize = 360f;
        cam.transform.position = new Vector3(0f, 0f, -100f);
        cam.gameObject.layer = GuiLayer;
        if (main) cam.tag = "MainCamera";
        return cam;
    }

    static exSpriteFont Font(string name, Transform parent)
    {
        return Add<exSpriteFont>(name, parent);
    }

    static GameObject Shape(GameObject go, Vector3 center, Vector3 size)
    {
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(center, size) };
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>A GameObjectAnimation with nothing to animate (its arrays empty, as the inspector leaves them).</summary>
    static GameObjectAnimation Animation(GameObject go)
    {
        GameObjectAnimation animation = go.AddComponent<GameObjectAnimation>();
        animation.animationData = new AnimationData[0];
        animation.sprites = new exSprite[0];
        animation.spriteFonts = new exSpriteFont[0];
        return animation;
    }

    // ---- scenes ----

    /// <summary>What starts the game and then the menu; the gamepad watch, kept for the whole run.</summary>
    public static void Loading()
    {
        Add<LoadSceneAfterInit>("LoadSceneAfterInit");
        Add<LoadSceneOnStart>("LoadSceneOnStart");
        Obj("Gamepad", null, typeof(PadInput), typeof(DontDestroyOnLoad));
    }

    /// <summary>
    /// Menus of both the menu and the game scene: the loading screen, the popups' background, the coin prompts for a
    /// vehicle and the coin shop, the popup that unlocks a mission, and the video-ad outcome popups.
    /// </summary>
    public static void Common()
    {
        Window("Loading");
        MenuWindow background = Window("BackgroundMenu");
        background.windowType = MenuWindowType.PopupWindow;
        PopupBackground(background.transform);
        CurrencyPrompts(CurrencyMenus.CommonEnoughCurrencyMenuName, CurrencyMenus.CommonNotEnoughCurrencyMenuName);
        CoinShop();
        UnlockMissionPopup();
    }

    /// <summary>
    /// The main menu with its Play button (which sounds), the game-mode menu, and the level list: mission buttons in a
    /// row that a swipe moves, the cross-promotion icon, a vehicle card that offers the police car for coins.
    /// </summary>
    public static void Menu()
    {
        GuiCamera(true);
        // The loading screen that brought the menu here closes once the menu starts.
        Add<CloseMenuAtStart>("CloseLoading").menuName = "Loading";
        Transform main = HidingWindow("MainMenu", true).transform;
        Gui<OpenGameModeMenuOrSkipToLevelsMenu>("PlayButton", main, 0f, -200f).gameObject.AddComponent<ButtonSound>().sound = Sound.Button;
        GameModeMenu();

        Transform levels = HidingWindow("Levels").transform;
        Obj("Separators", levels);
        SlideList list = Gui<SlideList>("MissionList", levels, 0f, 0f, 1000f, 400f);
        list.visibleArea = new Vector2(1000f, 400f);
        list.direction = Direction.Forward;
        list.elementMargin = 20f;
        MissionListManager missions = list.gameObject.AddComponent<MissionListManager>();
        missions.buttonPrefab = EngineHost.CreatePrefab(DetailedMissionButton).GetComponent<MissionButton>();
        missions.levelButtonBlocker = Add<LevelButtonBlocker>("LevelButtonBlocker", levels).gameObject;
        LevelsMenuExtras(levels);
    }

    /// <summary>A mission button: a tap starts the mission or offers its locked vehicle, a drag (on the extended collider) moves the list.</summary>
    static GameObject MissionButton()
    {
        MissionButton button = Gui<ExtendedObserverCollider>("MissionButton", null, 0f, 0f, 180f, 300f).gameObject.AddComponent<MissionButton>();
        button.gameObject.AddComponent<ListElement>().size = new Vector2(180f, 300f);
        for (int i = 0; i < 3; i++)
        {
            button.stars[i] = Obj("Star" + (i + 1), button.transform);
        }
        Transform states = Obj("States", button.transform).transform;
        foreach (LevelState state in Enum.GetValues(typeof(LevelState)))
        {
            button.stateParent[(int)state] = Obj(state.ToString(), states);
            Font("Caption", button.stateParent[(int)state].transform);
        }
        button.levelNumber = Add<Label>("Number", button.transform);
        button.tick = Add<exSprite>("Tick", button.transform).gameObject;
        return button.gameObject;
    }

    /// <summary>The scenery "city": flat ground the wheels stand on, which the vehicle does not crash into.</summary>
    public static void City()
    {
        BoxCollider ground = Add<BoxCollider>("Ground");
        ground.gameObject.layer = LayerMask.NameToLayer("IgnoreVehicleCollisions");
        ground.center = new Vector3(0f, -0.5f, 0f);
        ground.size = new Vector3(1000f, 1f, 1000f);
    }

    /// <summary>What a level needs: its managers, the menus it opens, the end screen, the HUD and the driving controls.</summary>
    public static void Game()
    {
        Add<GameManager>("GameManager");
        Audio();
        Add<CrashHandling>("CrashHandling");
        Add<GameStateRecorder>("GameStateRecorder");
        Add<WaypointManager>("WaypointManager");
        PointsOfInterestManagers();
        Add<PlayerInput>("PlayerInput");
        Add<HideLoadingScreenDelay>("LoadingScreen");

        Camera gui = GuiCamera(false);
        Transform hud = gui.transform;

        MessageDisplayManager messages = Add<MessageDisplayManager>("MessageDisplayManager", hud);
        messages.transform.localPosition = new Vector3(0f, 100f, 100f);
        MessageLabel label = Obj("MessageLabel", messages.transform, typeof(exSpriteFont), typeof(Label), typeof(MessageLabel)).GetComponent<MessageLabel>();
        label.icons = new[] { Add<exSprite>("WarningIcon", label.transform).gameObject };
        Add<MessageManager>("MessageManager");

        // PauseManager pauses for the pause menu first (at once when the app goes to the background).
        Add<PauseManager>("PauseManager");
        PauseMenu();
        Window("CongratulationsMenu");
        EndScreen(HidingWindow("EndGameMenu").transform);
        Add<AddCurrencyRewardAtEndOfGame>("CurrencyReward");
        ParkingIndicator(hud);
        StarsBar(hud);
        DrivingControls(hud);
    }

    /// <summary>The pause menu, which pauses play while open: its resume button, and a button back to the main menu.</summary>
    static void PauseMenu()
    {
        MenuWindow menu = HidingWindow("PauseMenu");
        menu.gameObject.AddComponent<GameplayPausingMenu>();
        Gui<CloseMenuCommand>("ResumeButton", menu.transform, 0f, 0f).menuName = "PauseMenu";
        Gui<LoadLevelCommand>("MenuButton", menu.transform, -250f, 0f).levelName = UnitySceneManager.MenuSceneName;
    }

    /// <summary>The end screen in its menu, which it opens at the end of the level.</summary>
    static void EndScreen(Transform menu)
    {
        // Behind the HUD (the GUI camera stands at z -100): a touch anywhere else on the end screen reaches it.
        EndScreen end = Gui<EndScreen>("EndScreen", menu, 0f, 0f, 1280f, 720f);
        end.transform.localPosition = new Vector3(0f, 0f, 400f);
        end.gameObject.AddComponent<ObserverCollider>();
        Transform t = end.transform;
        end.timeFont = Font("Time", t);
        end.timeScoreFont = Font("Score", t);
        end.targetTime = Font("TargetTime", t);
        end.personalBest = Font("PersonalBest", t);
        end.worldRank = Font("WorldRank", t);
        end.levelName = Font("LevelName", t);
        end.poiResult = Font("PointsOfInterest", t);
        end.stars = new EndScreen.Stars { star1 = Obj("Star1", t), star2 = Obj("Star2", t), star3 = Obj("Star3", t) };
        end.failSign = Add<exSprite>("FailSign", t);
        end.buttonsSuccess = Obj("ButtonsSuccess", t);
        end.buttonsFailure = Obj("ButtonsFailure", t);
        foreach (GameObject buttons in new[] { end.buttonsSuccess, end.buttonsFailure })
        {
            LoadLevelCommand restart = Gui<LoadLevelCommand>("RestartButton", buttons.transform, -300f, -250f);
            restart.levelName = "game";
            restart.transform.localPosition += Vector3.back;
        }
        end.elementsSuccess = Obj("ElementsSuccess", t);
        end.elementsFailure = Obj("ElementsFailure", t);
    }

    static void ParkingIndicator(Transform hud)
    {
        ParkingIndicator indicator = Add<ParkingIndicator>("ParkingIndicator", hud);
        indicator.transform.localPosition = new Vector3(0f, 250f, 0f);
        indicator.precisionBar = Add<exSprite>("PrecisionBar", indicator.transform);
        indicator.precisionBar.width = 300f;
        indicator.requiredPrecisionIndicator = Obj("RequiredPrecision", indicator.transform).transform;
        indicator.colorStart = Color.red;
        indicator.colorFinish = Color.green;
    }

    static void StarsBar(Transform hud)
    {
        Transform panel = Obj("StarsBarPanel", hud).transform;
        Font("CurrentModeValue", Obj("LevelText", Obj("LevelIndicator", panel).transform).transform);
        StarsBar bar = Add<StarsBar>("StarsBar", panel);
        bar.elapsedTime = Font("ElapsedTime", bar.transform);
        bar.medalTime = Font("MedalTime", bar.transform);
        bar.stars = new StarsBar.Star[3];
        for (int i = 0; i < 3; i++)
        {
            Transform star = Obj("Star" + (i + 1), bar.transform).transform;
            bar.stars[i] = new StarsBar.Star
            {
                starAnimation = Animation(star.gameObject),
                starOn = Obj("On", star),
                starOff = Obj("Off", star)
            };
        }
    }

    /// <summary>
    /// The driving controls: the pedal lever (up from its rest point is throttle, down is brake), the steering lever
    /// (right of its rest point steers right) and the gear buttons, forward (GearUp) and reverse (GearDown).
    /// </summary>
    static void DrivingControls(Transform hud)
    {
        Lever("ThrottleLever", hud, 540f, -160f, AnalogBarController.AnalogBarControllerType.vertical);
        Lever("SteeringLever", hud, -450f, -100f, AnalogBarController.AnalogBarControllerType.horizontal);
        Gui<GearCommand>("GearUpButton", hud, 400f, 60f, 100f, 80f).action = PlayerInput.InputActions.GearUp;
        Gui<GearCommand>("GearDownButton", hud, 400f, -30f, 100f, 80f).action = PlayerInput.InputActions.GearDown;
    }

    /// <summary>A lever (120 wide, 360 long) whose end is 150 from its rest point along its type's axis.</summary>
    static void Lever(string name, Transform hud, float x, float y, AnalogBarController.AnalogBarControllerType type)
    {
        bool vertical = type == AnalogBarController.AnalogBarControllerType.vertical;
        AnalogBarController lever = Gui<AnalogBarController>(name, hud, x, y, vertical ? 120f : 360f, vertical ? 360f : 120f);
        lever.type = type;
        lever.gameObject.AddComponent<ObserverCollider>();
        lever.leverTrans = Obj("Lever", lever.transform).transform;
        lever.leverTrans_MAX = Obj("LeverMax", lever.transform).transform;
        lever.leverTrans_MAX.localPosition = vertical ? new Vector3(0f, 150f, 0f) : new Vector3(150f, 0f, 0f);
        lever.barRedParent = Obj("BarRed", lever.transform).transform;
        lever.barGreenParent = Obj("BarGreen", lever.transform).transform;
    }

    // ---- prefabs ----

    /// <summary>
    /// A car: an empty root with the car body (4 m long unless given) on the "Vehicle" layer, its engine, the dynamics
    /// that downloaded car settings are applied through, its collider in the collider holder, and four wheels; the rear
    /// ones are driven, the front ones steer.
    /// </summary>
    static GameObject Vehicle(float length = 4f)
    {
        GameObject root = Obj("Vehicle", null);
        GameObject body = Shape(Obj("Car", root.transform, typeof(Car), typeof(Rigidbody), typeof(Drivetrain), typeof(CarDynamics), typeof(TouchScreenCarController), typeof(ParkingGame.Statistics.VehicleStatsMeter)),
            new Vector3(0f, 1f, 0f), new Vector3(2f, 1f, length));
        body.layer = VehicleLayer;
        body.GetComponent<Rigidbody>().mass = 1200f;
        BoxCollider box = Add<BoxCollider>("Body", Obj("Colliders", body.transform).transform);
        box.gameObject.layer = VehicleLayer;
        box.center = new Vector3(0f, 1f, 0f);
        box.size = new Vector3(2f, 1f, length);
        float axle = length / 2f - 0.6f;
        foreach (Vector3 p in new[] { new Vector3(-0.8f, 0.5f, axle), new Vector3(0.8f, 0.5f, axle), new Vector3(-0.8f, 0.5f, -axle), new Vector3(0.8f, 0.5f, -axle) })
        {
            Wheel wheel = Add<Wheel>("Wheel", body.transform);
            wheel.gameObject.AddComponent<WheelCollider>();
            wheel.gameObject.layer = body.layer;
            wheel.transform.localPosition = p;
            wheel.isPowered = p.z < 0f;
            wheel.maxSteeringAngle = p.z > 0f ? 30f : 0f;
        }
        return root;
    }

    /// <summary>
    /// The parking place: its trigger is sized to the vehicle when it loads, with a frame around it, an arrow moving
    /// into it, and an area and a down arrow shown once the course is done; parking in it precisely ends the level.
    /// </summary>
    static GameObject ParkingPlace()
    {
        VehicleVisualPlacement place = Obj("ParkingPlace", null, typeof(LevelElement), typeof(VehicleVisualPlacement), typeof(PreciseParkingFinish)).GetComponent<VehicleVisualPlacement>();
        place.frame = Shape(Obj("Frame", null, typeof(FrameVisual)), Vector3.zero, Vector3.one).GetComponent<FrameVisual>();
        place.pointer = Shape(Obj("Arrow", null), Vector3.zero, Vector3.one);
        place.stretchableArea = Shape(Obj("Area", null, typeof(WaypointVisual)), Vector3.zero, Vector3.one).GetComponent<WaypointVisual>();
        place.arrowDown = Shape(Obj("ArrowDown", null), Vector3.zero, Vector3.one);
        return place.gameObject;
    }

    static GameObject Waypoint()
    {
        return Trigger("Waypoint", new Vector3(6f, 3f, 2f)).gameObject.AddComponent<Waypoint>().gameObject;
    }
}
