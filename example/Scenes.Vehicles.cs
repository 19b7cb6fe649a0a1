using System;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using Settings;
using UnityEngine;

/// <summary>Cameras, flight and the other vehicle modes, audio and effects.</summary>
public static partial class Scenes
{
    /// <summary>
    /// Starts the free-drive level (Sandbox level01: no elements, no time limit) in the game scene, the city, what build
    /// adds and, unless build made one, the chase camera; the vehicle is the program's car unless given.
    /// </summary>
    public static void StartLevel(Action build, Func<GameObject> vehicle = null)
    {
        GameSettings.Instance.levelSettings.GameMode = GameMode.Sandbox;
        GameSettings.Instance.levelSettings.LevelName = "level01";
        RegisterAll();
        for (int i = 0; vehicle != null && i < VehicleCount; i++)
        {
            EngineHost.RegisterPrefab("Prefabs/Vehicles/Vehicle" + i, vehicle);
        }
        EngineHost.RegisterScene("game", () =>
        {
            Game();
            City();
            build();
            if (UnityEngine.Object.FindObjectOfType<CarCameras>() == null) CameraRig();
        });
        EngineHost.Start("game");
    }

    /// <summary>The chase camera: a rig with the main camera as a child, obstacle checks after it.</summary>
    public static CarCameras CameraRig()
    {
        GameObject rig = Obj("CarCamera", null);
        Add<Camera>("Camera", rig.transform).tag = "MainCamera";
        CarCameras cameras = rig.AddComponent<CarCameras>();
        rig.AddComponent<ObstaclesCheck>();
        return cameras;
    }

    /// <summary>The camera view buttons: Back, Front, Left, Right, Center outside, Bonnet in the cabin; and the free-look drag area.</summary>
    public static ToggleView ViewButtons()
    {
        ToggleView view = Add<ToggleView>("CameraToggleView", Hud());
        RelativeCameraPosition[] positions = { RelativeCameraPosition.Back, RelativeCameraPosition.Front, RelativeCameraPosition.Left, RelativeCameraPosition.Right, RelativeCameraPosition.Center, RelativeCameraPosition.Bonnet };
        for (int i = 0; i < positions.Length; i++)
        {
            CameraPositionCommand command = Gui<CameraPositionCommand>(positions[i].ToString(), view.transform, -500f + 100f * i, 300f, 80f, 80f);
            command.cameraPosition = positions[i];
            command.cameraType = positions[i] == RelativeCameraPosition.Bonnet ? ParkingGame.Cameras.CameraType.Cabin : ParkingGame.Cameras.CameraType.Outside;
            command.GetComponent<SwitchButton>().buttonAnimationType = Button.ButtonAnimationType.None;
        }
        ObserverCollider freeMove = Gui<ObserverCollider>("CameraFreeMoveCollider", Hud(), 0f, -100f, 600f, 300f);
        // Behind the menus and the end screen: a touch on them reaches them.
        freeMove.transform.localPosition += Vector3.forward * 600f;
        freeMove.gameObject.AddComponent<CameraFreeMove>();
        return view;
    }

    /// <summary>A camera-limit zone (20 x 10 x 20 trigger) that allows pitch 5..30 and distance up to 8.</summary>
    public static CameraSettingsCollider CameraZone(Vector3 position)
    {
        BoxCollider box = Add<BoxCollider>("CameraZone");
        box.isTrigger = true;
        box.size = new Vector3(20f, 10f, 20f);
        box.transform.position = position;
        CameraSettingsCollider zone = box.gameObject.AddComponent<CameraSettingsCollider>();
        zone.pitchAngleMin = 5f;
        zone.pitchAngleMax = 30f;
        zone.distanceMax = 8f;
        return zone;
    }

    /// <summary>The hidden debug buttons of the HUD: detach the camera target, and nudge it along +x.</summary>
    public static void CameraTargetButtons()
    {
        Add<GameStateRecorder>("GameStateRecorder");
        Gui<Button>("DisconnectCameraTarget", Hud(), 500f, 300f, 80f, 80f).gameObject.AddComponent<DisconnectCameraTargetCommand>();
        MoveCameraTargetCommand move = Gui<Button>("CameraTargetPlusX", Hud(), 400f, 300f, 80f, 80f).gameObject.AddComponent<MoveCameraTargetCommand>();
        move.ButtonAxis = CameraDirectionAxis.Plus_X_Axis;
    }

    /// <summary>The simple follow cameras: a map camera over the vehicle at height 50, a side-scroller camera on a target at (5, 0, 0), a square camera.</summary>
    public static void FollowCameras()
    {
        Add<MRCameraFollowAfterTarget>("MapCamera").transform.position = new Vector3(0f, 50f, 0f);
        SideScrollerCamera side = Add<SideScrollerCamera>("SideCamera");
        side.target = Obj("SideTarget", null);
        side.target.transform.position = new Vector3(5f, 0f, 0f);
        SetCameraViewPort square = Add<SetCameraViewPort>("SquareCamera");
        square.cam = square.gameObject.AddComponent<Camera>();
    }

    /// <summary>
    /// Pads (for the GUI scene): on the left half of the screen a look camera and the helicopter's cyclic, on the right
    /// half its throttle and tail rotor.
    /// </summary>
    public static PlayerInput DpadControls()
    {
        Add<HeliController>("Helicopter");
        Obj("LookCamera", null, typeof(DynamicDpad), typeof(MouseLook));
        Obj("Cyclic", null, typeof(DynamicDpad), typeof(CyclicController));
        Obj("ThrottleTail", null, typeof(DynamicDpad), typeof(ThrottleTailController)).GetComponent<DynamicDpad>().screenArea = new Rect(0.5f, 0f, 0.5f, 1f);
        return Add<PlayerInput>("PlayerInput");
    }

    // ---- flight ----

    /// <summary>The layer of the plane's wheels; the runway is the city ground (layer 9).</summary>
    public const int WheelsLayer = 14;

    /// <summary>
    /// The flight level's parts: the flight manager with its landing marker (600 ahead) and HUD needles, the finish
    /// monitor, the steering-type buttons, the flight camera, the touch joystick (GUI -450, -200; 200 x 200) and a
    /// tower (layer Default, 100 high) 150 ahead.
    /// </summary>
    public static FlightManager FlightParts()
    {
        FlightManager flight = Add<FlightManager>("FlightManager");
        flight.landingPlaceMarker = Obj("LandingPlace", null);
        flight.landingPlaceMarker.transform.position = new Vector3(0f, 0f, 600f);
        flight.arrow_north = Obj("ArrowNorth", Hud());
        flight.arrow_compass_rot_bone = Obj("ArrowCompass", Hud());
        flight.arrow_speedMeter = Obj("SpeedNeedle", Hud());
        flight.wheelsLayer = 1 << WheelsLayer;
        flight.landingAreaLayer = 1 << 9;
        Add<FlightFinishMonitor>("FlightFinishMonitor");

        ParkingGame.UI.SteeringButtonsControll steering = Add<ParkingGame.UI.SteeringButtonsControll>("SteeringButtons", Hud());
        steering.buttonsSteeringButton = Gui<Button>("ButtonsSteering", steering.transform, 400f, 200f, 80f, 80f);
        steering.tiltSteeringButton = Gui<Button>("TiltSteering", steering.transform, 500f, 200f, 80f, 80f);

        GameObject rig = Obj("FlightCamera", null);
        flight.CarCamera = Add<Camera>("Camera", rig.transform);
        rig.AddComponent<FlightCamera>();

        FlightJoystick joystick = Gui<ObserverCollider>("FlightJoystick", Hud(), -450f, -200f, 200f, 200f).gameObject.AddComponent<FlightJoystick>();
        joystick.joystickTotal = Obj("Total", joystick.transform);
        joystick.joystickOuterRing = Add<exSprite>("Outer", joystick.joystickTotal.transform).gameObject;
        joystick.joystickPad = Add<exSprite>("Pad", joystick.joystickTotal.transform).gameObject;

        BoxCollider tower = Add<BoxCollider>("Tower");
        tower.transform.position = new Vector3(0f, 50f, 150f);
        tower.size = new Vector3(100f, 100f, 10f);
        return flight;
    }

    /// <summary>
    /// The plane: its origin at the wheels' bottom, 50 above the level start; a 20 t body without gravity on the
    /// "Vehicle" layer, three wheels, the altitude ray point, the visual model with an elevator, the propeller sound,
    /// the engine smog and the cabin camera.
    /// </summary>
    static GameObject Plane()
    {
        GameObject root = Obj("PlaneRoot", null);
        GameObject plane = Obj("Plane", root.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
        plane.transform.localPosition = new Vector3(0f, 50f, 0f);
        plane.layer = LayerMask.NameToLayer("Vehicle");
        Rigidbody body = plane.GetComponent<Rigidbody>();
        body.mass = 20000f;
        body.drag = 0.5f;
        body.useGravity = false;
        BoxCollider box = plane.GetComponent<BoxCollider>();
        box.center = new Vector3(0f, 1.5f, 0f);
        box.size = new Vector3(10f, 2f, 8f);
        foreach (Vector3 p in new[] { new Vector3(-2f, 0.2f, -1f), new Vector3(2f, 0.2f, -1f), new Vector3(0f, 0.2f, 3f) })
        {
            BoxCollider wheel = Add<BoxCollider>("Wheel", plane.transform);
            wheel.transform.localPosition = p;
            wheel.size = new Vector3(0.4f, 0.4f, 0.4f);
            wheel.gameObject.layer = WheelsLayer;
        }
        Add<CabinCamera>("CabinCamera", plane.transform).transform.localPosition = new Vector3(0f, 2f, 3f);

        FlightSimulator flight = plane.AddComponent<FlightSimulator>();
        flight.altitudeCheckLayers = 1 << 9;
        flight.rayPoint = Obj("RayPoint", plane.transform);
        flight.rayPoint.transform.localPosition = new Vector3(0f, 1f, 0f);
        flight.airplaneVisualModel = Obj("Model", plane.transform);
        ControlSurface elevator = Add<ControlSurface>("Elevator", flight.airplaneVisualModel.transform);
        elevator.modelPivot = ModelPivotType.PivotStabilator;
        elevator.InputCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        flight.propellerSound = new PropellerSound { sound = plane.GetComponent<AudioSource>() };
        flight.propellerSound.sound.clip = AudioClip.Create("propeller", 44100, 1, 44100, false);

        ConcordeEngineSmog smog = Add<ConcordeEngineSmog>("Smog", plane.transform);
        smog.startEngine = Add<ParticleSystem>("EngineStart", smog.transform);
        smog.smog = Add<ParticleSystem>("EngineSmog", smog.transform);
        return root;
    }

    /// <summary>Starts the flight level: the plane in the air over the city, FlightParts; then the checkpoints at the positions.</summary>
    public static FlightManager StartFlight(params Vector3[] checkpoints)
    {
        FlightManager flight = null;
        StartLevel(() => flight = FlightParts(), Plane);
        for (int i = 0; i < checkpoints.Length; i++)
        {
            Checkpoint(i, checkpoints[i]);
        }
        return flight;
    }

    /// <summary>A checkpoint of the plane: a 20 x 20 waypoint trigger.</summary>
    static void Checkpoint(int index, Vector3 position)
    {
        BoxCollider box = Add<BoxCollider>("Checkpoint" + index);
        box.isTrigger = true;
        box.size = new Vector3(20f, 20f, 2f);
        box.transform.position = position;
        box.gameObject.AddComponent<ParkingGame.Waypoints.Waypoint>().index = index;
    }

    /// <summary>
    /// The casual plane (for the GUI scene): a 2 t plane resting on the runway (the city ground) with its landing gear,
    /// wing trails and the throttle and stick controls; two checkpoints 60 and 120 ahead at ground level; the HUD's
    /// speed and altitude readouts, waypoint arrow, messages and the brake button (GUI 400, -200).
    /// </summary>
    public static FlyScript CasualPlane()
    {
        IdleGameManager();
        City();
        Add<ParkingGame.Waypoints.WaypointManager>("WaypointManager");
        Add<PlayerInput>("PlayerInput");
        Obj("Throttle", null, typeof(InputControll));
        Obj("CyclicLeftRight", null, typeof(InputControll));
        Checkpoint(0, new Vector3(0f, 1f, 60f));
        Checkpoint(1, new Vector3(0f, 1f, 120f));

        Transform hud = Hud();
        Obj("ArrowPP", hud);
        Font("_PPSpeedIndicator", hud);
        Font("_PPAltitudeIndicator", hud);
        MessageDisplayManager messages = Add<MessageDisplayManager>("MessageDisplayManager", hud);
        MessageLabel label = Obj("MessageLabel", messages.transform, typeof(exSpriteFont), typeof(Label), typeof(MessageLabel)).GetComponent<MessageLabel>();
        label.icons = new[] { Add<exSprite>("WarningIcon", label.transform).gameObject };
        Gui<ObserverCollider>("BreakButton", hud, 400f, -200f, 120f, 80f).gameObject.AddComponent<BreakButton>();

        GameObject plane = Obj("CasualPlane", null, typeof(Rigidbody), typeof(BoxCollider));
        plane.layer = LayerMask.NameToLayer("Vehicle");
        plane.GetComponent<Rigidbody>().mass = 2000f;
        plane.GetComponent<Rigidbody>().drag = 1f;
        BoxCollider body = plane.GetComponent<BoxCollider>();
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(4f, 2f, 8f);
        LandingGearAnimation gear = Add<LandingGearAnimation>("LandingGear", plane.transform);
        gear.landingGears = new[] { Obj("FrontGear", gear.transform), Obj("MainGear", gear.transform) };
        Add<activateTrails>("WingTrails", plane.transform).gameObject.AddComponent<ParticleEmitter>();
        FlyScript fly = plane.AddComponent<FlyScript>();
        fly.centerOfMass = Obj("CenterOfMass", plane.transform);
        fly.explosion = Obj("Explosion", null);
        return fly;
    }

    // ---- other vehicles ----

    /// <summary>The car with its sport mode (sound controller, axles), exhaust smoke and two collision sparks.</summary>
    public static GameObject SportCar()
    {
        GameObject root = CabinCar();
        GameObject car = root.GetComponentInChildren<global::Vehicle>().gameObject;
        car.AddComponent<SoundController>();
        car.AddComponent<Axles>();
        car.AddComponent<CarSportMode>();
        ExhaustParticleController exhaust = Add<ExhaustParticleController>("Exhaust", car.transform);
        exhaust.particle = exhaust.gameObject.AddComponent<ParticleSystem>();
        exhaust.drivetrain = car.GetComponent<Drivetrain>();
        VehicleEffectsManager effects = Add<VehicleEffectsManager>("Sparks", car.transform);
        effects.vehicle = car.GetComponent<global::Vehicle>();
        effects.collisionEffect = new[] { Add<ParticleSystem>("Spark0", effects.transform), Add<ParticleSystem>("Spark1", effects.transform) };
        return root;
    }

    /// <summary>A wall (layer Default) across the road 15 ahead of the start.</summary>
    public static void Wall()
    {
        BoxCollider wall = Add<BoxCollider>("Wall");
        wall.transform.position = new Vector3(0f, 1f, 15f);
        wall.size = new Vector3(10f, 2f, 1f);
    }

    /// <summary>The boat: a Vehicle passing its settings on to the boat controller.</summary>
    public static GameObject BoatVehicle()
    {
        GameObject root = Obj("BoatRoot", null);
        GameObject boat = Obj("Boat", root.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(BoatController), typeof(Boat));
        boat.layer = LayerMask.NameToLayer("Vehicle");
        boat.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
        Add<CabinCamera>("CabinCamera", boat.transform);
        return root;
    }

    /// <summary>Loose cargo whose two bodies sleep until a level loads.</summary>
    public static AdditionalRigidbodyHelper SleepingCargo()
    {
        AdditionalRigidbodyHelper cargo = Obj("Cargo", null).AddComponent<AdditionalRigidbodyHelper>();
        for (int i = 0; i < 2; i++)
        {
            Rigidbody box = Add<Rigidbody>("Crate" + i, cargo.transform);
            box.useGravity = false;
            box.Sleep();
        }
        return cargo;
    }

    /// <summary>
    /// Test vehicles on the city ground with the throttle and steering controls: a cube car at x -10, a braking rig
    /// (500 kg, four wheel colliders) at x 10, and a bike (rear wheel driven) with its rider at x 30.
    /// </summary>
    public static CarTest TestVehicles()
    {
        IdleGameManager();
        City();
        Add<PlayerInput>("PlayerInput");
        Obj("Throttle", null, typeof(InputControll));
        Obj("Steer", null, typeof(InputControll));

        GameObject cube = Obj("CubeCar", null, typeof(Rigidbody), typeof(CubeCarController), typeof(CubeCar));
        cube.transform.position = new Vector3(-10f, 1f, 0f);
        cube.GetComponent<Rigidbody>().useGravity = false;

        CarTest rig = Obj("BrakeRig", null, typeof(Rigidbody), typeof(BoxCollider)).AddComponent<CarTest>();
        rig.transform.position = new Vector3(10f, 0f, 0f);
        rig.body = rig.GetComponent<Rigidbody>();
        rig.body.mass = 500f;
        rig.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
        rig.wheelColliders = new System.Collections.Generic.List<WheelCollider>();
        foreach (Vector3 p in new[] { new Vector3(-0.8f, 0.5f, 1.4f), new Vector3(0.8f, 0.5f, 1.4f), new Vector3(-0.8f, 0.5f, -1.4f), new Vector3(0.8f, 0.5f, -1.4f) })
        {
            WheelCollider wheel = Add<WheelCollider>("Wheel", rig.transform);
            wheel.transform.localPosition = p;
            rig.wheelColliders.Add(wheel);
        }

        GameObject bike = Obj("Bike", null, typeof(Rigidbody), typeof(BoxCollider), typeof(BikeDrivetrain), typeof(Axles));
        bike.transform.position = new Vector3(30f, 0f, 0f);
        bike.GetComponent<Rigidbody>().mass = 200f;
        bike.GetComponent<Rigidbody>().freezeRotation = true;
        bike.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
        Axles axles = bike.GetComponent<Axles>();
        axles.frontAxle.leftWheel = Add<Wheel>("FrontWheel", bike.transform);
        axles.rearAxle.leftWheel = Add<Wheel>("RearWheel", bike.transform);
        axles.frontAxle.leftWheel.transform.localPosition = new Vector3(0f, 0.4f, 0.7f);
        axles.rearAxle.leftWheel.transform.localPosition = new Vector3(0f, 0.4f, -0.7f);
        bike.AddComponent<BikeController>();
        bike.AddComponent<BikeDynamics>();
        Obj("Rider", bike.transform, typeof(Animator), typeof(BikeBiker));
        return rig;
    }

    // ---- audio and effects ----

    /// <summary>The audio manager: its music source and three one-shot sources.</summary>
    public static AudioManager Audio()
    {
        AudioManager audio = Add<AudioManager>("AudioManager");
        for (int i = 0; i < 4; i++)
        {
            audio.gameObject.AddComponent<AudioSource>();
        }
        return audio;
    }

    /// <summary>The police siren (flashing material, light, sound) and its switch on the HUD (GUI 300, 300).</summary>
    public static Siren SirenAndSwitch()
    {
        Siren siren = Add<Siren>("Siren");
        siren.signalLightMat = new Material(Shader.Find("SirenLight"));
        siren.light = Obj("SirenLight", siren.transform);
        siren.audio = siren.gameObject.AddComponent<AudioSource>();
        siren.audio.clip = AudioClip.Create("siren", 44100, 1, 44100, false);
        siren.audio.loop = true;
        Gui<ToggleSirenCommand>("SirenSwitch", Hud(), 300f, 300f, 80f, 80f).GetComponent<SwitchButton>().buttonAnimationType = Button.ButtonAnimationType.None;
        return siren;
    }

    /// <summary>
    /// The menu dimmer (for the GUI scene): a clear four-vertex mesh that dims to half black over 0.5 s while the
    /// "Settings" menu is open; a button with the button sound; the audio manager.
    /// </summary>
    public static BelsarioDimmer DimmerAndButton()
    {
        Audio();
        Window("Settings");
        Gui<Button>("SoundButton", null, 0f, 0f, 100f, 100f).gameObject.AddComponent<ButtonSound>().sound = Sound.Button;
        GameObject dim = Shape(Obj("Dimmer", null), Vector3.zero, new Vector3(1280f, 720f, 0f));
        dim.GetComponent<MeshFilter>().sharedMesh.vertices = new Vector3[4];
        BelsarioDimmer dimmer = dim.AddComponent<BelsarioDimmer>();
        dimmer.defaultColor = Color.clear;
        dimmer.animationTime = 0.5f;
        dimmer.menus = new System.Collections.Generic.List<BelsarioDimmer.DimHelperClass>
        {
            new BelsarioDimmer.DimHelperClass { menuName = "Settings", dimColor = new Color(0f, 0f, 0f, 0.5f), goToDefaultOnMenuClose = true }
        };
        return dimmer;
    }

    /// <summary>
    /// The radar (dots of radius 1, hidden within 20) and the map 50 below, each with a pointer prefab per object type;
    /// a target always shown on them at (30, 0, 40).
    /// </summary>
    public static MRObjectDetectedOnRadar RadarAndMap()
    {
        MRRadar radar = Add<MRRadar>("Radar");
        radar.dotsParent = Obj("Dots", null).transform;
        radar.enemyRadarObject = EngineHost.CreatePrefab(() => Pointer("EnemyDot")).GetComponent<MRRadarPointer>();
        radar.targetRadarObject = EngineHost.CreatePrefab(() => Pointer("TargetDot")).GetComponent<MRRadarPointer>();
        MRMap map = Add<MRMap>("Map");
        map.mapTransform = Obj("MapPlane", null).transform;
        map.mapTransform.position = new Vector3(0f, -50f, 0f);
        foreach (Radar3DObjectType type in new[] { Radar3DObjectType.ENEMY, Radar3DObjectType.TARGET })
        {
            map.pointersPrefabs.Add(new MRMap.MapHelperClass { objectType = type, pointerPrefab = EngineHost.CreatePrefab(() => Pointer(type + "Pointer")).GetComponent<MRRadarPointer>() });
        }
        MRObjectDetectedOnRadar target = Add<MRObjectDetectedOnRadar>("Target");
        target.objectType = Radar3DObjectType.TARGET;
        target.alwaysShowOnRadar = true;
        target.transform.position = new Vector3(30f, 0f, 40f);
        return target;
    }

    /// <summary>Static people (for the GUI scene): a seller, and a fan whose animation the level sets.</summary>
    public static StaticHumanAnimatorController StaticPeople()
    {
        Obj("Seller", null, typeof(Animator), typeof(StaticCharacter)).GetComponent<StaticCharacter>().mode = StaticCharacter.CharacterMode.Selling;
        StaticHumanAnimatorController fan = Obj("Fan", null, typeof(Animator), typeof(StaticHumanAnimatorController)).GetComponent<StaticHumanAnimatorController>();
        fan.humanAnimator = fan.GetComponent<Animator>();
        return fan;
    }

    /// <summary>A camera with the image effects (grayscale at ramp offset 0.25, color correction, sepia, twirl, vortex) on one shader, and a sepia effect without one.</summary>
    public static ImageEffectBase[] ImageEffectsCamera()
    {
        GameObject cam = Add<Camera>("EffectsCamera").gameObject;
        ImageEffectBase[] effects = { cam.AddComponent<GrayscaleEffect>(), cam.AddComponent<ColorCorrectionEffect>(), cam.AddComponent<SepiaToneEffect>(), cam.AddComponent<TwirlEffect>(), cam.AddComponent<VortexEffect>(), cam.AddComponent<SepiaToneEffect>() };
        ((GrayscaleEffect)effects[0]).rampOffset = 0.25f;
        for (int i = 0; i < 5; i++)
        {
            effects[i].shader = Shader.Find("Hidden/ImageEffect");
        }
        return effects;
    }

    static GameObject Pointer(string name)
    {
        MRRadarPointer pointer = Shape(Obj(name, null), Vector3.zero, Vector3.one).AddComponent<MRRadarPointer>();
        pointer.pointerRenderers = new Renderer[] { pointer.GetComponent<MeshRenderer>() };
        return pointer.gameObject;
    }

    /// <summary>The game scene's GUI camera, under which the HUD stands away from the level.</summary>
    static Transform Hud()
    {
        return GameObject.Find("GUICamera").transform;
    }

    /// <summary>The car with its cabin camera.</summary>
    static GameObject CabinCar()
    {
        GameObject root = Vehicle();
        Add<CabinCamera>("CabinCamera", root.GetComponentInChildren<global::Vehicle>().transform).transform.localPosition = new Vector3(-0.4f, 1.3f, 0.2f);
        return root;
    }
}
