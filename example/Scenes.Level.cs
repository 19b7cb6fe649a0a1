using System;
using System.Collections.Generic;
using CyroRex;
using IAP;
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
/// The level's other features: the rest of the HUD, the level's managers, the menus a crash opens, the time rewind
/// and the story's menus, which the game scene holds; the city's solid objects; and the elements the level files
/// place (coins, mines, obstacles, bus stops, points of interest, the story, ...), registered as prefabs under
/// "Prefabs/Levels/", with the scenery segment they stream in.
/// </summary>
public static partial class Scenes
{
    /// <summary>The level's managers: mines, the coin counter, the ghost, the level-type table and the bus's parts.</summary>
    static void LevelManagers()
    {
        Add<MineManager>("MineManager");
        CoinCounter();
        Ghost();
        LevelTypes();
        BusParts();
    }

    /// <summary>The time bars with their star, the comfort points, the braking meter, the follow indicator, and the level and mode labels.</summary>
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
        FollowHud(hud);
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

    static BoxCollider Solid(string name, Transform parent, Vector3 position, Vector3 size)
    {
        BoxCollider box = Add<BoxCollider>(name, parent);
        box.transform.position = position;
        box.size = size;
        return box;
    }

    // ---- level types, points of interest, bus ----

    /// <summary>
    /// The level-type table: the bus levels (11 to 15) are scored by comfort and timed upwards, level17 is scored by
    /// drift against the count-down, level18 is a time trial timed upwards; every other level is parked against the
    /// count-down (the default settings).
    /// </summary>
    static void LevelTypes()
    {
        Dictionary<string, LevelType> types = new Dictionary<string, LevelType>
        {
            { "level11", LevelType.Comfort }, { "level12", LevelType.Comfort }, { "level13", LevelType.Comfort }, { "level14", LevelType.Comfort },
            { "level15", LevelType.Comfort }, { "level17", LevelType.Drift }, { "level18", LevelType.TimeTrial }
        };
        LevelTypeManager manager = Add<LevelTypeManager>("LevelTypeManager");
        manager.levelTypeSettingsAsset = ScriptableObject.CreateInstance<LevelTypeSettings>();
        foreach (string level in LevelDataManager.Instance.GetLevelList(GameMode.Required))
        {
            LevelType type;
            types.TryGetValue(level, out type);
            manager.levelTypeSettingsAsset.levelTypeData.Add(new LevelNameType { levelName = level, levelType = type });
        }
        manager.defaultSettings = LevelSettings(ScoringMode.Time, TimeFlow.Decrease);
        manager.levelTypeSettings = new List<LevelTypeManager.LevelTypeSpecificSettings>
        {
            new LevelTypeManager.LevelTypeSpecificSettings { levelType = LevelType.TimeTrial, settings = LevelSettings(ScoringMode.Time, TimeFlow.Increase) },
            new LevelTypeManager.LevelTypeSpecificSettings { levelType = LevelType.Drift, settings = LevelSettings(ScoringMode.Drift, TimeFlow.Decrease) },
            new LevelTypeManager.LevelTypeSpecificSettings { levelType = LevelType.Comfort, settings = LevelSettings(ScoringMode.Comfort, TimeFlow.Increase) }
        };
    }

    static LevelTypeManager.SpecificSettings LevelSettings(ScoringMode scoring, TimeFlow time)
    {
        return new LevelTypeManager.SpecificSettings { isMinimapEnabled = true, scoringMode = scoring, timeFlow = time, timeoutBehavoiur = TimeoutBehaviour.EndGame };
    }

    /// <summary>
    /// The points-of-interest manager of the missions (hidden in free drive), and free drive's, for which finding the
    /// last point ends the drive.
    /// </summary>
    static void PointsOfInterestManagers()
    {
        Transform missions = Obj("MissionPoints", null, typeof(DisableObjectInMode)).transform;
        missions.GetComponent<DisableObjectInMode>().gameMode = new[] { GameMode.Sandbox };
        Add<PointsOfInterestManager>("PointsOfInterestManager", missions);
        Transform search = Obj("SearchPoints", null, typeof(ToggleObjectInSandboxMode)).transform;
        search.GetComponent<ToggleObjectInSandboxMode>().ActiveInSandbox = true;
        Add<PointsOfInterestManager>("PointsOfInterestManager", search).allowGameFinishOnLastPoint = true;
    }

    /// <summary>
    /// The bus's parts, there only for the bus (Vehicle5): its comfort points, which hide the driving controls during a
    /// bus stop's cut scene, and the HUD's door button shown after a bus stop.
    /// </summary>
    static void BusParts()
    {
        EnableObjectForVehicle bus = Obj("BusOnly", null, typeof(EnableObjectForVehicle)).GetComponent<EnableObjectForVehicle>();
        bus.vehicles = new[] { VehicleType.Vehicle5 };
        Add<ComfortPoints>("ComfortPoints", bus.transform).objectsToDisableOnCutScene = Array.ConvertAll(new[] { "ThrottleLever", "SteeringLever", "GearUpButton", "GearDownButton" }, GameObject.Find);
        EnableObjectForVehicle busHud = Obj("BusHud", Hud(), typeof(EnableObjectForVehicle)).GetComponent<EnableObjectForVehicle>();
        busHud.vehicles = bus.vehicles;
        Gui<ChangeDoorCommand>("ChangeDoorButton", busHud.transform, 0f, -250f).GetComponent<Button>().buttonAnimationType = Button.ButtonAnimationType.None;
    }

    // ---- pickups ----

    /// <summary>The pickup list and the HUD counter of the run's coins.</summary>
    static void CoinCounter()
    {
        Add<PickupManager>("PickupManager");
        Obj("CollectedCoins", Hud(), typeof(exSpriteFont), typeof(Label), typeof(DisplayItemCount), typeof(CollectedCoinsDisplay)).GetComponent<DisplayItemCount>().animate = false;
    }

    // ---- ghost and follow ----

    /// <summary>The ghost of a level's recorded run (Resources/Ghosts/&lt;level&gt;): a car shape without a collider, shown while it plays.</summary>
    static void Ghost()
    {
        Add<GhostManager>("GhostManager").ghost = Shape(Obj("Ghost", null), new Vector3(0f, 1f, 0f), new Vector3(2f, 1f, 4f)).transform;
    }

    /// <summary>
    /// The follow levels' HUD: the distance bar (too far below 0.3, too close above 0.7) with the visibility and
    /// distance timers; it waits behind the GUI camera, and comes in front while a follow level is played.
    /// </summary>
    static void FollowHud(Transform hud)
    {
        FollowIndicator indicator = Add<FollowIndicator>("FolowIndicator", hud);
        indicator.gameObjectAnimation = Tween(indicator.gameObject, new Vector3(0f, 0f, -1000f), Vector3.zero, 0.3f);
        indicator.gameObjectAnimation.actionOnAwake = GameObjectAnimation.ActionOnAwake.Rewind;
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
    }

    // ---- crash and continue menus ----

    /// <summary>
    /// The menus CrashHandling opens after a crash ("Crash...") or when the time is up ("Continue..."), each sliding
    /// up from below the screen: watching a video ad, buying unlimited chances or more time, or spending a continue
    /// bought with coins continues the level, the other button ends it. The crash video menu is the one registered for
    /// crash videos, with a badge shown while a video is to be had; the crash currency menu counts the continues held.
    /// </summary>
    static void CrashMenus()
    {
        foreach (string when in new[] { "Crash", "Continue" })
        {
            WatchVideoAdCondition watch = ContinueMenu(when + "VideoAdMenu").gameObject.AddComponent<WatchVideoAdCondition>();
            watch.videosMenuName = when + "VideoAdMenu";
            watch.closeMenuWhenFinished = false;
            ContinueMenu(when + "IAPMenu").gameObject.AddComponent<IAPCondition>().itemID = when == "Crash" ? IAPItemID.iap_unlimited_chances : IAPItemID.iap_more_time;
            ContinueMenu(when + "CurrencyMenu").gameObject.AddComponent<GameItemCondition>().itemID = GameItemID.continue_level;
        }
        Transform video = GameObject.Find("CrashVideoAdMenu").transform;
        video.gameObject.AddComponent<RegisterVideoAdMenuWindow>();
        Add<ShowElementWithVideoAdAvailable>("VideoAdBadge", video).stateWithVideoAdSupport = true;
        DisplayGameItemCount items = Add<DisplayGameItemCount>("ContinueItems", GameObject.Find("CrashCurrencyMenu").transform);
        items.itemCountDisplay = Obj("ContinueCount", items.transform, typeof(exSpriteFont), typeof(Label), typeof(DisplayItemCount)).GetComponent<DisplayItemCount>();
    }

    /// <summary>
    /// A crash menu, a popup kept out of the menu history, with its continue button (a conditional button, e.g.
    /// "CrashVideoAdContinue") and its end button ("CrashVideoAdEnd"), each of which also closes it.
    /// </summary>
    static ConditionalButton ContinueMenu(string name)
    {
        MenuWindow menu = SlidingWindow(name);
        menu.windowType = MenuWindowType.PopupWindow;
        ConditionalButton continueButton = Gui<ConditionalButton>(name.Replace("Menu", "Continue"), menu.transform, 250f, -230f);
        continueButton.conditionFullfiledAction = ConditionalButton.ConditionFullfiledAction.Immediate;
        continueButton.gameObject.AddComponent<FinishCrashHandlingCommand>().result = FinishCrashHandlingCommand.CrashHandlingResult.Continue;
        Gui<FinishCrashHandlingCommand>(name.Replace("Menu", "End"), menu.transform, -250f, -230f).result = FinishCrashHandlingCommand.CrashHandlingResult.EndGame;
        foreach (Transform button in menu.transform) button.gameObject.AddComponent<CloseMenuCommand>().menuName = name;
        return continueButton;
    }

    /// <summary>A menu window that slides up from below the screen in 0.3 s of real time; closed, it waits there.</summary>
    static MenuWindow SlidingWindow(string name)
    {
        MenuWindow menu = HidingWindow(name);
        GameObjectAnimation slide = menu.GetComponent<GameObjectAnimation>();
        slide.animationTime = 0.3f;
        slide.animationData[0].positionFrom = new Vector3(0f, -720f, 0f);
        return menu;
    }

    // ---- time rewind ----

    /// <summary>
    /// The rewind button on the HUD, shown while the recorder offers a rewind on demand, with an icon that fades in
    /// real time while rewinding; the rewind menu with a button that scrubs back (2 s a second while held) along the
    /// recording's timeline, and buttons that resume, at once or in bullet time.
    /// </summary>
    static void TimeRewind()
    {
        ToggleView view = UnityEngine.Object.FindObjectOfType<ToggleView>();
        Gui<StartRewindCommand>("RewindButton", Hud(), 580f, 100f, 100f, 100f).gameObject.AddComponent<ShowElementWithRewindOnDemand>();
        GameObjectAnimation fade = Add<exSprite>("RewindIcon", Hud()).gameObject.AddComponent<GameObjectAnimation>();
        fade.animationData = new AnimationData[] { new AnimationData(), new AnimationData(), new AnimationData(), new AnimationData(), new AnimationData { isUsed = true, alphaFrom = 1f, alphaTo = 0.3f } };
        fade.timeMode = AnimationContainers.TimeMode.RealTime;
        fade.gameObject.AddComponent<MakeSpriteTransparentWithGameRecorderState>().stateTransparent = GameStateRecorder.RecorderState.Rewinding;

        Transform menu = SlidingWindow("TimeRewind").transform;
        Add<RewindMenuController>("RewindMenuController");
        MoveRecordingCommand back = Gui<Button>("RewindBack", menu, -200f, -320f, 100f, 70f).gameObject.AddComponent<MoveRecordingCommand>();
        back.direction = Direction.Backward;
        back.moveSpeed = 2f;
        back.dragSlider = Gui<DragSlider>("RewindTimeline", menu, 0f, -250f, 600f, 40f);
        back.dragSlider.knob = Obj("Knob", back.dragSlider.transform).transform;
        back.dragSlider.valueMin = Obj("Start", back.dragSlider.transform).transform;
        back.dragSlider.valueMin.localPosition = new Vector3(-300f, 0f, 0f);
        back.dragSlider.valueMax = Obj("End", back.dragSlider.transform).transform;
        back.dragSlider.valueMax.localPosition = new Vector3(300f, 0f, 0f);
        StopRewindCommand resume = Gui<StopRewindCommand>("RewindResume", menu, 0f, -320f, 100f, 70f);
        resume.toggleViewInstance = view;
        StopRewindCommand bulletTime = Gui<StopRewindCommand>("RewindBulletTime", menu, 200f, -320f, 100f, 70f);
        bulletTime.toggleViewInstance = view;
        bulletTime.stopMethod = GameStateRecorder.StopRewindMethod.BulletTime;
        foreach (Button button in menu.GetComponentsInChildren<Button>()) button.buttonAnimationType = Button.ButtonAnimationType.None;
    }

    // ---- story ----

    /// <summary>
    /// The story menu with two speakers' windows sliding in on real time, the line-skip button and the dialog-skip
    /// button; the mission description with its close button, which resumes the level.
    /// </summary>
    static void Story()
    {
        Transform menu = HidingWindow("StoryMenu").transform;
        StoryManager story = Add<StoryManager>("StoryManager", menu);
        story.lineWindows = new[] { LineWindow("LeftSpeaker", menu, -300f), LineWindow("RightSpeaker", menu, 300f) };
        story.skipLineButton = Gui<Button>("SkipLine", menu, 0f, 200f, 1000f, 160f);
        story.backgroundMaterial = new Material(Shader.Find("Diffuse"));
        story.endScreenWaitTime = 1f;
        Gui<StorySkipButtonCommand>("SkipStory", menu, 560f, 300f, 120f, 80f).GetComponent<Button>().buttonAnimationType = Button.ButtonAnimationType.None;
        Add<StoryMissionDecription>("StoryMissionDescription");
        CloseMenuMissionDescription close = Gui<CloseMenuMissionDescription>("CloseDescription", HidingWindow("MissionDescription").transform, 0f, -140f);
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

    // ---- the city's solid objects ----

    /// <summary>
    /// The city's solid objects (layer Default), which a crash in play hits, left of the street the levels drive in
    /// (the roads are on the right): the house fronts at x -13.5 from z -20 to 120 and two cars parked at the kerb.
    /// They are a scenery piece (streaming in another segment clears them), batched once the level is loaded. In the
    /// missions a barrier closes the street 25 behind the start; in free drive a camera renders the city once instead.
    /// </summary>
    static void CitySolidObjects()
    {
        Transform city = Obj("CityBlocks", null, typeof(NestedLevelElement), typeof(StaticBatchingAfterLevelLoaded)).transform;
        Solid("HouseFronts", city, new Vector3(-13.5f, 2f, 50f), new Vector3(1f, 4f, 140f));
        Solid("ParkedCar1", city, new Vector3(-9.5f, 1f, 58f), new Vector3(2f, 1.5f, 4f));
        Solid("ParkedCar2", city, new Vector3(-9.5f, 1f, 66f), new Vector3(2f, 1.5f, 4f));
        Solid("StreetBarrier", city, new Vector3(0f, 1f, -25f), new Vector3(24f, 2f, 1f)).gameObject.AddComponent<DisableObjectInMode>().gameMode = new[] { GameMode.Sandbox };
        Obj("CitySnapshotCamera", city, typeof(ToggleObjectInSandboxMode), typeof(Camera), typeof(DestroyOnGameManagerAwake)).GetComponent<ToggleObjectInSandboxMode>().ActiveInSandbox = true;
    }

    /// <summary>
    /// The scenery segment "game_docks", streamed in by the level element SceneryStreaming: a quay (a scenery piece)
    /// 100 to 140 ahead, a crane whose trigger lowers it while the vehicle is under it (z 120), and a gate whose
    /// trigger signals it as the vehicle drives through (z 110).
    /// </summary>
    static void Docks()
    {
        Transform docks = Obj("Docks", null, typeof(NestedLevelElement)).transform;
        Solid("Quay", docks, new Vector3(12f, 1f, 120f), new Vector3(2f, 2f, 40f));
        Animation crane = Obj("DzwigAnim", docks, typeof(Animation)).GetComponent<Animation>();
        crane.AddClip(new AnimationClip { length = 1f, wrapMode = WrapMode.Loop }, "idle");
        foreach (string clip in new[] { "down", "up" }) crane.AddClip(new AnimationClip { length = 1f }, clip);
        crane.Play("idle");
        BoxCollider bridge = Trigger("BridgeTrigger", new Vector3(8f, 3f, 2f));
        bridge.transform.SetParent(docks, false);
        bridge.transform.position = new Vector3(0f, 1.5f, 120f);
        bridge.gameObject.AddComponent<BridgeTrigger>();
        BoxCollider gate = Trigger("GateTrigger", new Vector3(8f, 3f, 2f));
        gate.transform.SetParent(docks, false);
        gate.transform.position = new Vector3(0f, 1.5f, 110f);
        gate.gameObject.AddComponent<TriggerObject>();
        gate.gameObject.AddComponent<UniversalTrigger>().AnimObject = Obj("Gate", docks);
    }

    // ---- level elements ----

    /// <summary>The prefabs of the level elements the level files place, and the scenery segment they stream in.</summary>
    static void LevelElements()
    {
        EngineHost.RegisterPrefab("Prefabs/Levels/TruckParkingPlace", TruckParkingPlace);
        EngineHost.RegisterPrefab("Prefabs/Levels/Coin", Coin);
        EngineHost.RegisterPrefab("Prefabs/Levels/Mine", Mine);
        EngineHost.RegisterPrefab("Prefabs/Levels/Cone", () => Cone("Cone").gameObject);
        EngineHost.RegisterPrefab("Prefabs/Levels/ConeRow", ConeRow);
        EngineHost.RegisterPrefab("Prefabs/Levels/Barrier", Barrier);
        EngineHost.RegisterPrefab("Prefabs/Levels/BusStop", BusStop);
        EngineHost.RegisterPrefab("Prefabs/Levels/PointOfInterest", PointOfInterest);
        EngineHost.RegisterPrefab("Prefabs/Levels/StoryYard", StoryYard);
        EngineHost.RegisterPrefab("Prefabs/Levels/DriftPoints", DriftPoints);
        EngineHost.RegisterPrefab("Prefabs/Levels/FollowFinish", FollowFinish);
        EngineHost.RegisterPrefab("Prefabs/Levels/GhostStart", () => Trigger("GhostStart", new Vector3(6f, 3f, 1f)).gameObject.AddComponent<GhostTrigger>().gameObject);
        EngineHost.RegisterPrefab("Prefabs/Levels/Fireworks", Fireworks);
        EngineHost.RegisterPrefab("Prefabs/Levels/SceneryStreaming", SceneryStreaming);
        EngineHost.RegisterScene("game_docks", Docks);
    }

    /// <summary>
    /// The truck's parking place: outline tiles around the footprint of the vehicle and each trailer, an arrow moving
    /// into it, and an area shown once the course is done; parking in it precisely ends the level.
    /// </summary>
    static GameObject TruckParkingPlace()
    {
        VehiclePlacement placement = Obj("TruckParkingPlace", null, typeof(LevelElement), typeof(VehiclePlacement), typeof(PreciseParkingFinish)).GetComponent<VehiclePlacement>();
        placement.outlineTile = Shape(Obj("Tile", null), Vector3.zero, Vector3.one);
        placement.pointer = Shape(Obj("Arrow", null), Vector3.zero, Vector3.one);
        placement.stretchableArea = Add<WaypointVisual>("Area");
        return placement.gameObject;
    }

    /// <summary>A coin (its GUID from the level file), taken by driving through it: a 2 m trigger whose visual plays its pickup clip (0.5 s).</summary>
    static GameObject Coin()
    {
        PersistentCoin coin = Trigger("Coin", new Vector3(2f, 2f, 1f)).gameObject.AddComponent<PersistentCoin>();
        PickupAnimationController visual = Add<PickupAnimationController>("Visual", coin.transform);
        visual.idleClipName = "spin";
        visual.pickupClipName = "pickup";
        Animation clips = visual.gameObject.AddComponent<Animation>();
        clips.AddClip(new AnimationClip { length = 1f, wrapMode = WrapMode.Loop }, "spin");
        clips.AddClip(new AnimationClip { length = 0.5f }, "pickup");
        return coin.gameObject;
    }

    /// <summary>A mine: a 2 m trigger on the road, blasting 10 m around, with a warning sign that goes after the first run.</summary>
    static GameObject Mine()
    {
        Mine mine = Trigger("Mine", new Vector3(2f, 2f, 2f)).gameObject.AddComponent<Mine>();
        mine.explosionRadius = 10f;
        Obj("WarningSign", mine.transform, typeof(DestroyAfterGame));
        return mine.gameObject;
    }

    /// <summary>A traffic cone (0.5 x 1 x 0.5) that falls the way it is hit, costing 5 penalty seconds; it falls forward when hit along its right.</summary>
    static AnimatedObstacle Cone(string name)
    {
        BoxCollider box = Add<BoxCollider>(name);
        box.size = new Vector3(0.5f, 1f, 0.5f);
        box.center = Vector3.up * 0.5f;
        Animation falls = box.gameObject.AddComponent<Animation>();
        falls.AddClip(new AnimationClip { length = 1f }, "fallForward");
        falls.AddClip(new AnimationClip { length = 1f }, "fallBackward");
        AnimatedObstacle cone = box.gameObject.AddComponent<AnimatedObstacle>();
        cone.collisionPenalty = 5f;
        return cone;
    }

    /// <summary>A row of two cones whose places the level file gives ("childrenTransforms"), batched once the level is loaded.</summary>
    static GameObject ConeRow()
    {
        ObstacleWithChild row = Obj("ConeRow", null, typeof(ObstacleWithChild), typeof(StaticBatchingAfterLevelLoadedObstacles)).GetComponent<ObstacleWithChild>();
        row.childTransforms = new[] { Cone("ConeA").transform, Cone("ConeB").transform };
        foreach (Transform cone in row.childTransforms) cone.SetParent(row.transform, false);
        return row.gameObject;
    }

    /// <summary>A road barrier (3 x 1 x 0.5) that stays where it is; hitting it costs 5 penalty seconds.</summary>
    static GameObject Barrier()
    {
        BoxCollider box = Add<BoxCollider>("Barrier");
        box.size = new Vector3(3f, 1f, 0.5f);
        box.center = Vector3.up * 0.5f;
        box.gameObject.AddComponent<Obstacle>().collisionPenalty = 5f;
        return box.gameObject;
    }

    /// <summary>A bus stop (its index from the level file), 60 s from the last one; its outside camera looks from the side.</summary>
    static GameObject BusStop()
    {
        BusStop stop = Trigger("BusStop", new Vector3(6f, 3f, 2f)).gameObject.AddComponent<BusStop>();
        stop.busOutsideCameraYaw = 90f;
        stop.busOutsideCameraDistance = 12f;
        stop.busOutsideCameraPich = 15f;
        return stop.gameObject;
    }

    /// <summary>A point of interest (a 4 m trigger) giving 30 s, whose visited state the rewind records.</summary>
    static GameObject PointOfInterest()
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
        return go;
    }

    /// <summary>The story of the yard: the boss sends the driver to park in the yard, and praises the parking.</summary>
    static GameObject StoryYard()
    {
        StoryLevelElement story = Add<StoryLevelElement>("StoryYard");
        story.storyStartData = new StoryLevelElement.StoryData { dialogText = new[] { Says("Boss", "Park the car", "in the yard"), Says("Driver", "On my way") } };
        story.storyData = new StoryLevelElement.StoryData { dialogText = new[] { Says("Boss", "Well done") } };
        return story.gameObject;
    }

    static StoryLevelElement.LineData Says(string speaker, params string[] lines)
    {
        return new StoryLevelElement.LineData { characterName = speaker, lines = lines };
    }

    /// <summary>
    /// A drift level's points (it stands at the screen's centre for the GUI camera): the level total, the running
    /// drift and its multiplier, which slide in while drifting. A drift starts above 3 m/s and 10 degrees of slip.
    /// </summary>
    static GameObject DriftPoints()
    {
        PointsManager points = Obj("DriftPoints", null, typeof(LevelElement), typeof(PointsManager)).GetComponent<PointsManager>();
        points.debugTitles = Obj("DebugTitles", points.transform);
        points.totalPointValueTxt = Font("DriftTotal", points.transform);
        points.totalPointValueTxt.transform.localPosition = new Vector3(0f, 250f, 100f);
        points.txtObject = Obj("DriftText", points.transform, typeof(GuiTranslateObject)).GetComponent<GuiTranslateObject>();
        points.txtObject.transform.localPosition = new Vector3(0f, 150f, 100f);
        points.txtObject.hideOrDeltaPos = new Vector3(0f, 300f, 0f);
        points.txtObject.delta = true;
        points.txtObject.hideAtAwake = true;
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
        return points.gameObject;
    }

    /// <summary>A follow level's finish: the ghost kept about 20 m ahead; 5 s out of the bracket fail the level, its course done wins it.</summary>
    static GameObject FollowFinish()
    {
        return Obj("FollowFinish", null, typeof(LevelElement), typeof(FollowVehicleFinish));
    }

    /// <summary>Fireworks over the road: two particle systems and a sound, once the vehicle drives in.</summary>
    static GameObject Fireworks()
    {
        FireworksTrigger fireworks = Trigger("Fireworks", new Vector3(6f, 3f, 1f)).gameObject.AddComponent<FireworksTrigger>();
        fireworks.gameObject.AddComponent<AudioSource>();
        fireworks.rootAnim = Obj("Rockets", fireworks.transform).transform;
        fireworks.fireworksAnim1 = Add<ParticleSystem>("Rocket1", fireworks.rootAnim);
        fireworks.fireworksAnim2 = Add<ParticleSystem>("Rocket2", fireworks.rootAnim);
        fireworks.fireworksSounds = new[] { Resources.Load<AudioClip>("Sounds/Fireworks") };
        return fireworks.gameObject;
    }

    /// <summary>The connector to the next scenery segment: a trigger across the road that streams in "game_docks".</summary>
    static GameObject SceneryStreaming()
    {
        ScenerySegmentConnectorElement connector = Obj("SceneryStreaming", null, typeof(LevelElement), typeof(ScenerySegmentConnectorElement)).GetComponent<ScenerySegmentConnectorElement>();
        BoxCollider trigger = Trigger("DocksTrigger", new Vector3(12f, 3f, 1f));
        trigger.center = Vector3.up * 1.5f;
        trigger.transform.SetParent(connector.transform, false);
        LoadLevelAdditiveTrigger load = trigger.gameObject.AddComponent<LoadLevelAdditiveTrigger>();
        load.levelToLoad = "game_docks";
        connector.loadLevelTriggers = new[] { load };
        return connector.gameObject;
    }
}
