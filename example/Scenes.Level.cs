using System;
using System.Collections.Generic;
using ParkingGame;
using ParkingGame.Cameras;
using ParkingGame.GameConfiguration;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Levels.Mines;
using ParkingGame.Pickups;
using ParkingGame.Pickups.Coins;
using ParkingGame.Scoring;
using ParkingGame.Story;
using ParkingGame.Waypoints;
using UnityEngine;

/// <summary>
/// The level's other features: the rest of the HUD, the level's managers, the time rewind and the story's menus, which
/// the game scene holds; and
/// the elements a level file holds (coins, mines, obstacles, bus stops, points of interest, the story), which are
/// placed when the level's data is loaded.
/// </summary>
public static partial class Scenes
{
    /// <summary>The level's managers with their HUD parts: mines and the coin counter.</summary>
    static void LevelManagers()
    {
        Add<MineManager>("MineManager");
        CoinCounter();
    }

    /// <summary>The time bars with their star, the comfort points and the braking meter.</summary>
    static void LevelHud(Transform hud)
    {
        ProgressBar progress = Add<ProgressBar>("ProgressBar", hud);
        progress.bar = Obj("ProgressFill", progress.transform).transform;
        progress.stars = new[] { StarSprite("Star", progress.transform) };

        ProgressBarSteady steady = Add<ProgressBarSteady>("ProgressBarSteady", hud);
        steady.bar = Quad("SteadyBar", steady.transform, 0f, 0f, 300f, 20f).transform;
        steady.star = StarSprite("SteadyStar", steady.transform);
        Tween(steady.star.gameObject, Vector3.zero, Vector3.up * 10f, 1f).wrapMode = GameObjectAnimation.AnimationWrapMode.PingPong;
        steady.starHighlight = Add<exSprite>("StarHighlight", steady.transform);

        Add<ComfortBar>("ComfortBar", hud).scores = Font("ComfortPoints", hud);
        Add<BrakingMeter>("BrakingMeter", hud).brakingBar = Add<exSprite>("BrakingBar", hud);
    }

    static exSpriteAnimation StarSprite(string name, Transform parent)
    {
        exSpriteAnimation star = Add<exSpriteAnimation>(name, parent);
        star.defaultAnimation = ScriptableObject.CreateInstance<exSpriteAnimClip>();
        star.defaultAnimation.name = "StarShine";
        return star;
    }

    static Label Text(string name, Transform parent)
    {
        return Obj(name, parent, typeof(exSpriteFont), typeof(Label)).GetComponent<Label>();
    }

    static BoxCollider Trigger(string name, Vector3 size)
    {
        BoxCollider box = Add<BoxCollider>(name);
        box.isTrigger = true;
        box.size = size;
        return box;
    }

    /// <summary>Places a level element as the level loader does: instantiated from its prefab, then moved to its place.</summary>
    static T Place<T>(Vector3 position, Func<T> prefab) where T : Component
    {
        T element = (T)UnityEngine.Object.Instantiate(EngineHost.CreatePrefab(() => prefab().gameObject).GetComponent<T>());
        element.name = element.name.Replace("(Clone)", "");
        element.transform.position = position;
        return element;
    }

    /// <summary>The level-type table: the level being loaded is of the default type, which scores and times as given.</summary>
    public static void LevelTypeOverride(ScoringMode scoring, TimeFlow time)
    {
        LevelTypeManager manager = Add<LevelTypeManager>("LevelTypeManager");
        manager.levelTypeSettingsAsset = ScriptableObject.CreateInstance<LevelTypeSettings>();
        manager.levelTypeSettingsAsset.levelTypeData.Add(new LevelNameType { levelName = Settings.GameSettings.Instance.levelSettings.LevelName });
        LevelTypeManager.SpecificSettings settings = new LevelTypeManager.SpecificSettings { scoringMode = scoring, timeFlow = time, timeoutBehavoiur = TimeoutBehaviour.EndGame };
        manager.levelTypeSettings = new List<LevelTypeManager.LevelTypeSpecificSettings> { new LevelTypeManager.LevelTypeSpecificSettings { settings = settings } };
    }

    // ---- pickups, mines, obstacles ----

    /// <summary>The pickup list and the HUD counter of the run's coins.</summary>
    public static void CoinCounter()
    {
        Add<PickupManager>("PickupManager");
        Obj("CollectedCoins", Hud(), typeof(exSpriteFont), typeof(Label), typeof(DisplayItemCount), typeof(CollectedCoinsDisplay)).GetComponent<DisplayItemCount>().animate = false;
    }

    /// <summary>A coin with its saved GUID, taken by driving through it.</summary>
    public static PersistentCoin Coin(string name, string guid, Vector3 position)
    {
        return Place(position, () =>
        {
            PersistentCoin coin = Trigger(name, new Vector3(2f, 2f, 1f)).gameObject.AddComponent<PersistentCoin>();
            coin.elementGUID = guid;
            return coin;
        });
    }

    /// <summary>A mine: a 2 m trigger on the road, blasting 10 m around.</summary>
    public static Mine Mine(Vector3 position)
    {
        return Place(position, () =>
        {
            Mine mine = Trigger("Mine", new Vector3(2f, 2f, 2f)).gameObject.AddComponent<Mine>();
            mine.explosionRadius = 10f;
            return mine;
        });
    }

    /// <summary>A traffic cone that falls the way it is hit, costing penalty seconds; its right side faces along right.</summary>
    public static AnimatedObstacle Cone(string name, Vector3 position, Vector3 right)
    {
        AnimatedObstacle cone = Place(position, () =>
        {
            BoxCollider box = Add<BoxCollider>(name);
            box.size = new Vector3(0.5f, 1f, 0.5f);
            box.center = Vector3.up * 0.5f;
            Animation falls = box.gameObject.AddComponent<Animation>();
            falls.AddClip(new AnimationClip { length = 1f }, "fallForward");
            falls.AddClip(new AnimationClip { length = 1f }, "fallBackward");
            return box.gameObject.AddComponent<AnimatedObstacle>();
        });
        cone.collisionPenalty = 5f;
        cone.transform.rotation = Quaternion.LookRotation(Vector3.Cross(right, Vector3.up));
        return cone;
    }

    // ---- comfort, drift, points of interest ----

    /// <summary>Comfort driving: the points, and the door button shown after a bus stop.</summary>
    public static void ComfortDriving()
    {
        Add<ComfortPoints>("ComfortPoints").objectsToDisableOnCutScene = new[] { GameObject.Find("ThrottleLever") };
        Gui<ChangeDoorCommand>("ChangeDoorButton", Hud(), 0f, -250f).GetComponent<Button>().buttonAnimationType = Button.ButtonAnimationType.None;
    }

    /// <summary>A bus stop on the route, 60 s from the last one; its outside camera looks from the side.</summary>
    public static BusStop BusStop(int index, Vector3 position)
    {
        return Place(position, () =>
        {
            BusStop stop = Trigger("BusStop" + index, new Vector3(6f, 3f, 2f)).gameObject.AddComponent<BusStop>();
            stop.index = index;
            stop.busOutsideCameraYaw = 90f;
            stop.busOutsideCameraDistance = 12f;
            stop.busOutsideCameraPich = 15f;
            return stop;
        });
    }

    /// <summary>
    /// The drift HUD: the level total, the running drift and its multiplier (a drift starts above 3 m/s and 10 degrees);
    /// and the steering lever: right of its rest point steers right.
    /// </summary>
    public static void DriftPoints()
    {
        AnalogBarController steer = Gui<AnalogBarController>("SteeringLever", Hud(), -450f, -250f, 360f, 120f);
        steer.type = AnalogBarController.AnalogBarControllerType.horizontal;
        steer.gameObject.AddComponent<ObserverCollider>();
        steer.leverTrans = Obj("Lever", steer.transform).transform;
        steer.leverTrans_MAX = Obj("LeverMax", steer.transform).transform;
        steer.leverTrans_MAX.localPosition = new Vector3(150f, 0f, 0f);
        steer.barRedParent = Obj("BarRed", steer.transform).transform;
        steer.barGreenParent = Obj("BarGreen", steer.transform).transform;

        PointsManager points = Add<PointsManager>("PointsManager", Hud());
        points.debugTitles = Obj("DebugTitles", points.transform);
        points.totalPointValueTxt = Font("DriftTotal", points.transform);
        points.txtObject = Obj("DriftText", points.transform, typeof(GuiTranslateObject)).GetComponent<GuiTranslateObject>();
        points.currentPointValueTxt = Font("DriftPoints", points.txtObject.transform);
        points.currentMultiplierTxt = Font("DriftMultiplier", points.txtObject.transform);
        points.startVelocity = 3f;
        points.endVelocity = 1f;
        points.startAngle = 10f;
        points.endAngle = 5f;
        points.endAngleDurationTime = 0.5f;
        points.startSlipRatio = -100f;
        points.addMultiplierTimeInterval = 1f;
        points.velocityFactor = 1f;
        points.angleFactor = 1f;
    }

    /// <summary>A point of interest (a 4 m trigger) giving 30 s, whose visited state the rewind records.</summary>
    public static PointOfInterest PointOfInterest(Vector3 position)
    {
        return Place(position, () =>
        {
            GameObject go = Trigger("PointOfInterest", new Vector3(4f, 3f, 2f)).gameObject;
            PointOfInterest point = go.AddComponent<PointOfInterest>();
            point.visualGameObject = Obj("Visual", go.transform, typeof(MeshRenderer));
            point.visualRenderer = point.visualGameObject.GetComponent<MeshRenderer>();
            point.visualRenderer.material = new Material(Shader.Find("Diffuse"));
            point.materialColorPropertyName = "_Color";
            point.visualsColor = new Color(1f, 1f, 0f, 0.5f);
            point.colorChangeSpeed = 1f;
            point.visualToCollidrScaleFactor = 1f;
            go.AddComponent<PointOfInterestRecorder>();
            return point;
        });
    }

    // ---- time rewind ----

    /// <summary>
    /// The rewind button on the HUD with an icon that fades while rewinding; the rewind menu with a button that scrubs
    /// back (2 s a second while held) and buttons that resume, at once or in bullet time.
    /// </summary>
    static void TimeRewind()
    {
        ToggleView view = UnityEngine.Object.FindObjectOfType<ToggleView>();
        Gui<StartRewindCommand>("RewindButton", Hud(), 580f, 100f, 100f, 100f);
        GameObjectAnimation fade = Add<exSprite>("RewindIcon", Hud()).gameObject.AddComponent<GameObjectAnimation>();
        fade.animationData = new AnimationData[] { new AnimationData(), new AnimationData(), new AnimationData(), new AnimationData(), new AnimationData { isUsed = true, alphaFrom = 1f, alphaTo = 0.3f } };
        fade.gameObject.AddComponent<MakeSpriteTransparentWithGameRecorderState>().stateTransparent = GameStateRecorder.RecorderState.Rewinding;

        Transform menu = Window("TimeRewind").transform;
        Add<RewindMenuController>("RewindMenuController");
        MoveRecordingCommand back = Gui<Button>("RewindBack", menu, -200f, -320f, 100f, 70f).gameObject.AddComponent<MoveRecordingCommand>();
        back.direction = Direction.Backward;
        back.moveSpeed = 2f;
        StopRewindCommand resume = Gui<StopRewindCommand>("RewindResume", menu, 0f, -320f, 100f, 70f);
        resume.toggleViewInstance = view;
        StopRewindCommand bulletTime = Gui<StopRewindCommand>("RewindBulletTime", menu, 200f, -320f, 100f, 70f);
        bulletTime.toggleViewInstance = view;
        bulletTime.stopMethod = GameStateRecorder.StopRewindMethod.BulletTime;
        foreach (Button button in menu.GetComponentsInChildren<Button>()) button.buttonAnimationType = Button.ButtonAnimationType.None;
    }

    // ---- follow-vehicle finish, parking outline ----

    /// <summary>
    /// A follow level: the followed car, 20 m ahead being ideal, and the HUD's distance bar (too far below 0.3, too
    /// close above 0.7) with the visibility and distance timers; 5 s out of the bracket fails the level.
    /// </summary>
    public static void FollowVehicle()
    {
        FollowIndicator indicator = Add<FollowIndicator>("FolowIndicator", Hud());
        indicator.roundProgressVisibility = Add<RoundProgress>("VisibilityTimer", indicator.transform);
        indicator.roundProgressDistance = Add<RoundProgress>("DistanceTimer", indicator.transform);
        BarProgress bar = Add<BarProgress>("DistanceBar", indicator.transform);
        bar.bar = Quad("Bar", bar.transform, 0f, 0f, 300f, 20f).transform;
        bar.barSprite = bar.bar.gameObject.AddComponent<exSprite>();
        bar.colorZones = new[]
        {
            new BarProgress.ColorZone { changeValue = 0.3f, color = Color.green, zoneIndicator = Add<exSprite>("FarMark", bar.transform) },
            new BarProgress.ColorZone { changeValue = 0.7f, color = Color.red, zoneIndicator = Add<exSprite>("CloseMark", bar.transform) }
        };
        indicator.barProgress = bar;
        Add<FollowVehicleFinish>("FollowVehicleFinish").followedVehicle = Obj("FollowedCar", null).transform;
    }

    /// <summary>The parking place's outline: tiles around the vehicle's footprint, a moving arrow and an area shown once the course is done.</summary>
    public static VehiclePlacement ParkingOutline(Vector3 position, float yaw)
    {
        VehiclePlacement outline = Place(position, () =>
        {
            VehiclePlacement placement = Add<VehiclePlacement>("ParkingOutline");
            placement.outlineTile = Shape(Obj("Tile", null), Vector3.zero, Vector3.one);
            placement.pointer = Obj("Arrow", null);
            placement.stretchableArea = Add<WaypointVisual>("Area");
            return placement;
        });
        outline.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        return outline;
    }

    // ---- story ----

    /// <summary>
    /// The story menu with two speakers' windows sliding in on real time, the line-skip button and the dialog-skip
    /// button; the mission description with its close button, which resumes the level.
    /// </summary>
    static void Story()
    {
        Transform menu = Window("StoryMenu").transform;
        StoryManager story = Add<StoryManager>("StoryManager", menu);
        story.lineWindows = new[] { LineWindow("LeftSpeaker", menu, -300f), LineWindow("RightSpeaker", menu, 300f) };
        story.skipLineButton = Gui<Button>("SkipLine", menu, 0f, 200f, 1000f, 160f);
        story.backgroundMaterial = new Material(Shader.Find("Diffuse"));
        story.endScreenWaitTime = 1f;
        Gui<StorySkipButtonCommand>("SkipStory", menu, 560f, 300f, 120f, 80f).GetComponent<Button>().buttonAnimationType = Button.ButtonAnimationType.None;
        Add<StoryMissionDecription>("StoryMissionDescription");
        CloseMenuMissionDescription close = Gui<CloseMenuMissionDescription>("CloseDescription", Window("MissionDescription").transform, 0f, -140f);
        close.menuName = "MissionDescription";
        close.GetComponent<Button>().buttonAnimationType = Button.ButtonAnimationType.None;
    }

    static StoryLineWindow LineWindow(string name, Transform menu, float x)
    {
        StoryLineWindow window = Add<StoryLineWindow>(name, menu);
        window.avatarMaterial = new Material(Shader.Find("Diffuse"));
        window.avatarObject = Obj("Avatar", window.transform);
        window.linesFont = Obj("Lines", window.transform, typeof(exSpriteFont), typeof(exSpriteFontLayout)).GetComponent<exSpriteFontLayout>();
        window.linesFont.SpriteFont = window.linesFont.GetComponent<exSpriteFont>();
        window.showAnimation = Tween(window.gameObject, new Vector3(x, -600f, 0f), new Vector3(x, -200f, 0f), 0.3f);
        window.linesBoxAnimation = Tween(window.linesFont.gameObject, Vector3.zero, Vector3.up * 20f, 0.2f);
        window.showAnimation.timeMode = window.linesBoxAnimation.timeMode = AnimationContainers.TimeMode.RealTime;
        return window;
    }

    /// <summary>The level's story element: the dialog at its start and at its end, each line one speaker's.</summary>
    public static StoryLevelElement StoryDialogs(StoryLevelElement.LineData[] start, StoryLevelElement.LineData[] end)
    {
        return Place(Vector3.zero, () =>
        {
            StoryLevelElement element = Add<StoryLevelElement>("Story");
            element.storyStartData = new StoryLevelElement.StoryData { dialogText = start };
            element.storyData = new StoryLevelElement.StoryData { dialogText = end };
            return element;
        });
    }

    // ---- scene objects by mode and vehicle, labels, triggers ----

    /// <summary>
    /// Objects shown by game mode and vehicle, the mode and level labels, and the scenery's triggers on the road:
    /// a trigger that signals an animated object (z 6), the crane of a bridge (z 10) and the next scenery segment (z 16).
    /// </summary>
    public static void SceneryObjects()
    {
        Obj("HiddenInSandbox", null, typeof(DisableObjectInMode)).GetComponent<DisableObjectInMode>().gameMode = new[] { GameMode.Sandbox };
        Obj("SandboxOnly", null, typeof(ToggleObjectInSandboxMode)).GetComponent<ToggleObjectInSandboxMode>().ActiveInSandbox = true;
        Obj("TruckOnly", null, typeof(EnableObjectForVehicle)).GetComponent<EnableObjectForVehicle>().vehicles = new[] { VehicleType.Vehicle7 };
        Obj("NotForTruck", null, typeof(EnableObjectForVehicle)).GetComponent<EnableObjectForVehicle>().vehicles = new[] { VehicleType.Vehicle0 };
        Text("LevelNumber", Hud()).gameObject.AddComponent<SetLevelName>();
        Text("ModeName", Hud()).gameObject.AddComponent<SetGameModeName>().displayNames = new[] { new SetGameModeName.GameModeDisplay { gameMode = GameMode.Required, displayName = "MISSIONS" } };

        GameObject gate = Trigger("GateTrigger", new Vector3(6f, 3f, 1f)).gameObject;
        gate.transform.position = new Vector3(0f, 1f, 6f);
        gate.AddComponent<TriggerObject>();
        gate.AddComponent<UniversalTrigger>().AnimObject = Obj("Gate", null);

        Animation crane = Obj("DzwigAnim", null, typeof(Animation)).GetComponent<Animation>();
        foreach (string clip in new[] { "idle", "down", "up" }) crane.AddClip(new AnimationClip { length = 1f }, clip);
        crane.Play("idle");
        BoxCollider bridge = Trigger("BridgeTrigger", new Vector3(6f, 3f, 1f));
        bridge.transform.position = new Vector3(0f, 1f, 10f);
        bridge.gameObject.AddComponent<BridgeTrigger>();

        BoxCollider segment = Trigger("SegmentTrigger", new Vector3(6f, 3f, 1f));
        segment.transform.position = new Vector3(0f, 1f, 16f);
        segment.gameObject.AddComponent<LoadLevelAdditiveTrigger>().levelToLoad = "game_harbour";
        EngineHost.RegisterScene("game_harbour", () => Obj("Harbour", null));
    }

    /// <summary>Fireworks over the road (a level element): two particle systems and a sound, once the vehicle drives in.</summary>
    public static FireworksTrigger Fireworks(Vector3 position)
    {
        return Place(position, () =>
        {
            FireworksTrigger fireworks = Trigger("Fireworks", new Vector3(6f, 3f, 1f)).gameObject.AddComponent<FireworksTrigger>();
            fireworks.gameObject.AddComponent<AudioSource>();
            fireworks.rootAnim = Obj("Rockets", fireworks.transform).transform;
            fireworks.fireworksAnim1 = Add<ParticleSystem>("Rocket1", fireworks.rootAnim);
            fireworks.fireworksAnim2 = Add<ParticleSystem>("Rocket2", fireworks.rootAnim);
            fireworks.fireworksSounds = new[] { Resources.Load<AudioClip>("Sounds/Fireworks") };
            return fireworks;
        });
    }
}
