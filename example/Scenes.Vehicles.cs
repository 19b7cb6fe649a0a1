using System;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.IntroCameraAnimation;
using ParkingGame.Levels;
using UnityEngine;

/// <summary>
/// Cameras, the vehicles and the sceneries of the harbour and the airfield with their parts, flight, audio and
/// effects, and the demo scene of the test cars and the asset demos.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The vehicle prefabs by VehicleType: Vehicle0 the sport car, 1 the helicopter, 2 the bike, 3 the truck with its
    /// trailer, 4 the boat, 5 the bus, 6 the police car, 7 the car, 8 the casual plane, 9 the pro plane.
    /// </summary>
    static readonly Func<GameObject>[] Vehicles = { SportCar, Helicopter, Bike, Truck, Boat, Bus, PoliceCar, PlainCar, CasualPlane, ProPlane };

    /// <summary>The layer of the pro plane's wheels; the runway is on layer 9.</summary>
    public const int WheelsLayer = 14;

    /// <summary>The scenery HUD's depth: where the game scene's GUI camera stands, so its parts are in the GUI's view.</summary>
    const float HudDepth = -100f;

    /// <summary>The game scene's GUI camera, under which the HUD stands away from the level.</summary>
    static Transform Hud()
    {
        return GameObject.Find("GUICamera").transform;
    }

    // ---- cameras and the vehicles' HUD parts (game scene) ----

    /// <summary>The chase camera: a rig with the main camera as a child, obstacle checks after it; the pro plane has its own flight camera.</summary>
    public static CarCameras CameraRig()
    {
        GameObject rig = ForVehicles(Obj("CarCamera", null), true, VehicleType.Vehicle9);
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

    /// <summary>The level intro's camera sweep, which runs where the level's settings enable it.</summary>
    static void IntroCamera()
    {
        Add<IntroCameraAnimations>("IntroCamera");
    }

    /// <summary>The hidden debug buttons of the HUD (shown only where the remote config allows): detach the camera target, and nudge it along +x.</summary>
    static void CameraTargetButtons()
    {
        Gui<Button>("DisconnectCameraTarget", Hud(), 500f, 300f, 80f, 80f).gameObject.AddComponent<DisconnectCameraTargetCommand>();
        MoveCameraTargetCommand move = Gui<Button>("CameraTargetPlusX", Hud(), 400f, 300f, 80f, 80f).gameObject.AddComponent<MoveCameraTargetCommand>();
        move.ButtonAxis = CameraDirectionAxis.Plus_X_Axis;
    }

    /// <summary>
    /// The switches of single vehicles on the HUD (top left, with the button sound), each shown only for its vehicle:
    /// the police car's siren and the sport car's sport mode. The helicopter's throttle and cyclic are its pads, so the
    /// throttle and steering levers are hidden for it.
    /// </summary>
    static void VehicleSwitches()
    {
        VehicleSwitch<ToggleSirenCommand>("SirenButton", VehicleType.Vehicle6);
        VehicleSwitch<ToggleSportModeCommand>("SportModeButton", VehicleType.Vehicle0);
        ForVehicles(GameObject.Find("ThrottleLever"), true, VehicleType.Vehicle1);
        ForVehicles(GameObject.Find("SteeringLever"), true, VehicleType.Vehicle1);
    }

    static void VehicleSwitch<T>(string name, VehicleType vehicle) where T : SwitchButtonCommand
    {
        GameObject go = ForVehicles(Obj(name, Hud()), false, vehicle);
        go.AddComponent<T>().GetComponent<SwitchButton>().buttonAnimationType = Button.ButtonAnimationType.None;
        go.AddComponent<ButtonSound>().sound = Sound.Button;
        go.layer = GuiLayer;
        go.transform.localPosition = new Vector3(-540f, 250f, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
    }

    /// <summary>The object, shown only for the vehicles (or, with disable, for all others); the first component of a new object.</summary>
    static GameObject ForVehicles(GameObject go, bool disable, params VehicleType[] vehicles)
    {
        EnableObjectForVehicle shown = go.AddComponent<EnableObjectForVehicle>();
        shown.vehicles = vehicles;
        shown.disableForSelected = disable;
        return go;
    }

    /// <summary>The focus fix and the standalone shortcuts, and the alpha textures of the clipping GUI shader, for every scene.</summary>
    static void StandaloneHelpers()
    {
        Obj("Application", null, typeof(UnityFocusFix), typeof(StandaloneBuildShortcuts), typeof(ExClippingShaderHandler));
    }

    // ---- the car kinds ----

    /// <summary>The car: the plain car with its parts.</summary>
    static GameObject PlainCar()
    {
        return CarKind(4f);
    }

    /// <summary>The bus: a car 10 m long.</summary>
    static GameObject Bus()
    {
        return CarKind(10f);
    }

    /// <summary>The police car with its siren: a material flashing red and blue, a light, a looping sound.</summary>
    static GameObject PoliceCar()
    {
        GameObject root = CarKind(4f);
        Siren siren = Add<Siren>("Siren", Body(root).transform);
        siren.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        siren.signalLightMat = new Material(Shader.Find("SirenLight"));
        siren.light = Obj("SirenLight", siren.transform);
        siren.light.SetActive(false);
        siren.audio = siren.gameObject.AddComponent<AudioSource>();
        siren.audio.clip = AudioClip.Create("siren", 44100, 1, 44100, false);
        siren.audio.loop = true;
        return root;
    }

    /// <summary>The sport car: the car with its sound controller and axles, which the sport mode changes.</summary>
    static GameObject SportCar()
    {
        GameObject root = CarKind(4f);
        GameObject car = Body(root);
        car.AddComponent<SoundController>();
        car.AddComponent<Axles>();
        car.AddComponent<CarSportMode>();
        return root;
    }

    /// <summary>
    /// The truck (6 m) with its trailer (8 m, named "Trailer", its colliders in its collider holder), hitched 0.5 m
    /// behind the truck and towed on its joint; the trailer has its own dynamics for downloaded settings.
    /// </summary>
    static GameObject Truck()
    {
        GameObject root = CarKind(6f);
        GameObject trailer = Shape(Obj("Trailer", root.transform, typeof(Rigidbody), typeof(Trailer), typeof(CarDynamics), typeof(HingeJoint)),
            new Vector3(0f, 1.25f, 2.5f), new Vector3(2.4f, 1.5f, 8f));
        trailer.layer = VehicleLayer;
        trailer.transform.localPosition = new Vector3(0f, 0f, -10.5f);
        trailer.GetComponent<Rigidbody>().mass = 2000f;
        trailer.GetComponent<Rigidbody>().useGravity = false;
        BoxCollider box = Add<BoxCollider>("Body", Obj("Colliders", trailer.transform).transform);
        box.gameObject.layer = VehicleLayer;
        box.center = new Vector3(0f, 1.25f, 2.5f);
        box.size = new Vector3(2.4f, 1.5f, 8f);
        HingeJoint hitch = trailer.GetComponent<HingeJoint>();
        hitch.connectedBody = Body(root).GetComponent<Rigidbody>();
        hitch.connectedAnchor = new Vector3(0f, 0f, -3.5f);
        hitch.anchor = new Vector3(0f, 0f, 7f);
        return root;
    }

    /// <summary>A car of the given length with its cabin camera, the mirrors shown in the cabin view, exhaust smoke and two collision sparks.</summary>
    static GameObject CarKind(float length)
    {
        GameObject root = Vehicle(length);
        GameObject car = Body(root);
        Add<CabinCamera>("CabinCamera", car.transform).transform.localPosition = new Vector3(-0.4f, 1.3f, length / 2f - 1.8f);
        Obj("Mirrors", car.transform, typeof(EnableInCabView));
        ExhaustParticleController exhaust = Add<ExhaustParticleController>("Exhaust", car.transform);
        exhaust.transform.localPosition = new Vector3(0.6f, 0.4f, -length / 2f);
        exhaust.particle = exhaust.gameObject.AddComponent<ParticleSystem>();
        exhaust.drivetrain = car.GetComponent<Drivetrain>();
        VehicleEffectsManager effects = Add<VehicleEffectsManager>("Sparks", car.transform);
        effects.vehicle = car.GetComponent<global::Vehicle>();
        effects.collisionEffect = new[] { Add<ParticleSystem>("Spark0", effects.transform), Add<ParticleSystem>("Spark1", effects.transform) };
        return root;
    }

    /// <summary>The vehicle's own object under the prefab's root.</summary>
    static GameObject Body(GameObject root)
    {
        return root.GetComponentInChildren<global::Vehicle>().gameObject;
    }

    // ---- the other vehicles ----

    /// <summary>
    /// A vehicle's object under an empty root: on the "Vehicle" layer, with its shape and its collider (centre and
    /// size) in the collider holder, its rigidbody of the mass, its cabin camera and the statistics meter.
    /// </summary>
    static GameObject VehicleBody(string name, Vector3 center, Vector3 size, float mass, params Type[] components)
    {
        GameObject root = Obj(name + "Root", null);
        GameObject body = Shape(Obj(name, root.transform, components), center, size);
        body.layer = VehicleLayer;
        body.AddComponent<Rigidbody>().mass = mass;
        BoxCollider box = Add<BoxCollider>("Body", Obj("Colliders", body.transform).transform);
        box.gameObject.layer = VehicleLayer;
        box.center = center;
        box.size = size;
        Add<CabinCamera>("CabinCamera", body.transform).transform.localPosition = new Vector3(0f, center.y + size.y / 4f, size.z / 4f);
        body.AddComponent<ParkingGame.Statistics.VehicleStatsMeter>();
        return body;
    }

    /// <summary>
    /// The bike: a two-wheeled car driven by the player's throttle and steering, its rear wheel driven and its front
    /// wheel steering through its axles, with its rider.
    /// </summary>
    static GameObject Bike()
    {
        GameObject bike = VehicleBody("Bike", new Vector3(0f, 0.8f, 0f), new Vector3(0.6f, 1f, 2f), 300f,
            typeof(Car), typeof(BikeDrivetrain), typeof(BikeDynamics), typeof(TouchScreenCarController), typeof(BikeController), typeof(Axles));
        bike.GetComponent<Car>().vehicleType = UnityVehicleType.Bike;
        Axles axles = bike.GetComponent<Axles>();
        axles.frontAxle.leftWheel = Add<Wheel>("FrontWheel", bike.transform);
        axles.rearAxle.leftWheel = Add<Wheel>("RearWheel", bike.transform);
        foreach (Wheel wheel in new[] { axles.frontAxle.leftWheel, axles.rearAxle.leftWheel })
        {
            wheel.gameObject.AddComponent<WheelCollider>();
            wheel.gameObject.layer = VehicleLayer;
            wheel.transform.localPosition = new Vector3(0f, 0.5f, wheel == axles.frontAxle.leftWheel ? 0.7f : -0.7f);
        }
        Obj("Rider", bike.transform, typeof(Animator), typeof(BikeBiker));
        return bike.transform.parent.gameObject;
    }

    /// <summary>The boat: its controller pushed by the player's throttle (astern at a stop) and turned by the steering; the water holds it up.</summary>
    static GameObject Boat()
    {
        GameObject boat = VehicleBody("Boat", new Vector3(0f, 1f, 0f), new Vector3(3f, 1.5f, 7f), 1500f,
            typeof(global::Boat), typeof(BoatController), typeof(Drivetrain), typeof(TouchScreenCarController));
        boat.GetComponent<global::Boat>().vehicleType = UnityVehicleType.Boat;
        boat.GetComponent<Rigidbody>().useGravity = false;
        boat.GetComponent<Drivetrain>().autoReverse = true;
        return boat.transform.parent.gameObject;
    }

    /// <summary>The helicopter, flown on the player's pads by its controller; it hovers where it is left.</summary>
    static GameObject Helicopter()
    {
        GameObject helicopter = VehicleBody("Helicopter", new Vector3(0f, 1.5f, 0f), new Vector3(3f, 3f, 10f), 2500f, typeof(global::Vehicle), typeof(TouchScreenHeliController));
        helicopter.GetComponent<Rigidbody>().useGravity = false;
        return helicopter.transform.parent.gameObject;
    }

    /// <summary>
    /// The casual plane (1 t, resting on its wheels; its drag slows it below the landing speed of 170 with the lever at
    /// rest) with its body's collider marked as the part that may touch the runway, its landing gear, wing trails,
    /// engine smog and the explosion it leaves on a crash; its contacts go through the landing rule.
    /// </summary>
    static GameObject CasualPlane()
    {
        GameObject plane = VehicleBody("CasualPlane", new Vector3(0f, 1f, 0f), new Vector3(4f, 2f, 8f), 1000f, typeof(global::CasualPlane));
        plane.GetComponent<Rigidbody>().drag = 4f;
        plane.GetComponentInChildren<BoxCollider>().gameObject.AddComponent<AirPlaneDestroyCollider>().colliderType = AirDestroyColliderType.Back;
        LandingGearAnimation gear = Add<LandingGearAnimation>("LandingGear", plane.transform);
        gear.landingGears = new[] { Obj("FrontGear", gear.transform), Obj("MainGear", gear.transform) };
        Add<activateTrails>("WingTrails", plane.transform).gameObject.AddComponent<ParticleEmitter>();
        ConcordeEngineSmog smog = Add<ConcordeEngineSmog>("Smog", plane.transform);
        smog.startEngine = Add<ParticleSystem>("EngineStart", smog.transform);
        smog.smog = Add<ParticleSystem>("EngineSmog", smog.transform);
        FlyScript fly = plane.AddComponent<FlyScript>();
        fly.centerOfMass = Obj("CenterOfMass", plane.transform);
        fly.explosion = Obj("Explosion", plane.transform.parent);
        return plane.transform.parent.gameObject;
    }

    /// <summary>
    /// The pro plane: its origin at the wheels' bottom; a 20 t body without gravity whose turns die down within a few
    /// steps once the stick is let go, three wheels on the wheels' layer, the altitude ray point, the visual model
    /// with an elevator and the propeller sound.
    /// </summary>
    static GameObject ProPlane()
    {
        GameObject plane = VehicleBody("ProPlane", new Vector3(0f, 1.5f, 0f), new Vector3(10f, 2f, 8f), 20000f, typeof(AudioSource), typeof(FlightSimulator));
        Rigidbody body = plane.GetComponent<Rigidbody>();
        body.drag = 0.5f;
        body.angularDrag = 20f;
        body.useGravity = false;
        foreach (Vector3 p in new[] { new Vector3(-2f, 0.2f, -1f), new Vector3(2f, 0.2f, -1f), new Vector3(0f, 0.2f, 3f) })
        {
            BoxCollider wheel = Add<BoxCollider>("Wheel", plane.transform);
            wheel.transform.localPosition = p;
            wheel.size = new Vector3(0.4f, 0.4f, 0.4f);
            wheel.gameObject.layer = WheelsLayer;
        }
        FlightSimulator flight = plane.GetComponent<FlightSimulator>();
        flight.altitudeCheckLayers = 1 << 9;
        flight.rayPoint = Obj("RayPoint", plane.transform);
        flight.rayPoint.transform.localPosition = new Vector3(0f, 1f, 0f);
        flight.airplaneVisualModel = Obj("Model", plane.transform);
        ControlSurface elevator = Add<ControlSurface>("Elevator", flight.airplaneVisualModel.transform);
        elevator.modelPivot = ModelPivotType.PivotStabilator;
        elevator.InputCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        flight.propellerSound = new PropellerSound { sound = plane.GetComponent<AudioSource>() };
        flight.propellerSound.sound.clip = AudioClip.Create("propeller", 44100, 1, 44100, false);
        return plane.transform.parent.gameObject;
    }

    // ---- sceneries ----

    /// <summary>An object that holds parts of a scenery's HUD: at the GUI camera's place, so a part at x, y is at that GUI point.</summary>
    static Transform SceneryHud()
    {
        Transform hud = Obj("Hud", null).transform;
        hud.localPosition = new Vector3(0f, 0f, HudDepth);
        return hud;
    }

    /// <summary>A ground box (layer 9, which vehicles do not crash into) with its top at height 0.</summary>
    static void Ground(string name, Vector3 center, Vector3 size)
    {
        BoxCollider ground = Add<BoxCollider>(name);
        ground.gameObject.layer = 9;
        ground.center = new Vector3(0f, -0.5f, 0f);
        ground.size = size;
        ground.transform.position = center;
    }

    /// <summary>
    /// The scenery "harbour": a channel of open water 40 m wide ahead of the start (its surface drawn in the
    /// transparent queue), the quay walls the boat can hit, the quays beside them (ground where people, cargo and the
    /// city's roads stand), and a boathouse 40 m ahead whose camera zone allows pitch 5..30 and distance up to 8.
    /// </summary>
    public static void Harbour()
    {
        GameObject water = Shape(Obj("Water", null), Vector3.zero, new Vector3(40f, 0f, 1000f));
        water.transform.position = new Vector3(0f, 0f, 400f);
        water.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Water"));
        water.AddComponent<SetRenderQueue>();
        foreach (float side in new[] { -1f, 1f })
        {
            Ground("Quay", new Vector3(side * 70f, 0f, 400f), new Vector3(100f, 1f, 1000f));
            BoxCollider wall = Add<BoxCollider>("QuayWall");
            wall.transform.position = new Vector3(side * 20.5f, 1f, 400f);
            wall.size = new Vector3(1f, 2f, 1000f);
        }
        BoxCollider zone = Add<BoxCollider>("BoathouseCameraZone");
        zone.isTrigger = true;
        zone.size = new Vector3(20f, 10f, 20f);
        zone.transform.position = new Vector3(0f, 0f, 40f);
        CameraSettingsCollider limits = zone.gameObject.AddComponent<CameraSettingsCollider>();
        limits.pitchAngleMin = 5f;
        limits.pitchAngleMax = 30f;
        limits.distanceMax = 8f;
    }

    /// <summary>
    /// The scenery "airfield" of the pro plane: the runway, a control tower (100 high) at x 150, 150 ahead, shown on
    /// the radar as a danger, the radar and the map, and the plane's parts.
    /// </summary>
    public static void Airfield()
    {
        Transform hud = FlyingScenery();
        BoxCollider tower = Add<BoxCollider>("Tower");
        tower.transform.position = new Vector3(150f, 50f, 150f);
        tower.size = new Vector3(100f, 100f, 10f);
        tower.gameObject.AddComponent<MRObjectDetectedOnRadar>().alwaysShowOnRadar = true;
        Joystick(hud);
        ProPlaneParts(hud);
    }

    /// <summary>The scenery "airstrip" of the casual plane: the runway, the radar and the map, and the plane's HUD.</summary>
    public static void Airstrip()
    {
        Transform hud = FlyingScenery();
        Joystick(hud);
        CasualPlaneParts(hud);
    }

    /// <summary>The scenery "heliport" of the helicopter: the ground, the radar and the map, and the helicopter's pads.</summary>
    public static void Heliport()
    {
        HelicopterParts(FlyingScenery());
    }

    /// <summary>
    /// What the flying vehicles' sceneries share: a runway (ground) they stand on, the radar (HUD top right; dots of
    /// radius 1, hidden within 20) and the map 50 below with the map camera over the vehicle; returns the scenery's HUD.
    /// </summary>
    static Transform FlyingScenery()
    {
        Ground("Runway", new Vector3(0f, 0f, 1000f), new Vector3(1000f, 1f, 4000f));
        Transform hud = SceneryHud();
        RadarAndMap(hud);
        return hud;
    }

    static void RadarAndMap(Transform hud)
    {
        MRRadar radar = Add<MRRadar>("Radar", hud);
        radar.transform.localPosition = new Vector3(500f, 200f, 0f);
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
        Camera mapCamera = Add<Camera>("MapCamera");
        mapCamera.transform.position = new Vector3(0f, 50f, 0f);
        mapCamera.transform.eulerAngles = new Vector3(90f, 0f, 0f);
        mapCamera.gameObject.AddComponent<MRCameraFollowAfterTarget>();
    }

    static GameObject Pointer(string name)
    {
        MRRadarPointer pointer = Shape(Obj(name, null), Vector3.zero, Vector3.one).AddComponent<MRRadarPointer>();
        pointer.pointerRenderers = new Renderer[] { pointer.GetComponent<MeshRenderer>() };
        return pointer.gameObject;
    }

    /// <summary>
    /// The pro plane's parts: the flight manager with its landing marker (600 ahead) and HUD needles, the finish
    /// monitor, the steering-type buttons and the flight camera.
    /// </summary>
    static void ProPlaneParts(Transform hud)
    {
        FlightManager flight = Add<FlightManager>("FlightManager");
        flight.flightSimulatorType = FlightSimulatorTypes.pro;
        flight.landingPlaceMarker = Obj("LandingPlace", null);
        flight.landingPlaceMarker.transform.position = new Vector3(0f, 0f, 600f);
        flight.arrow_north = Obj("ArrowNorth", hud);
        flight.arrow_compass_rot_bone = Obj("ArrowCompass", hud);
        flight.arrow_speedMeter = Obj("SpeedNeedle", hud);
        flight.wheelsLayer = 1 << WheelsLayer;
        flight.landingAreaLayer = 1 << 9;
        Add<FlightFinishMonitor>("FlightFinishMonitor");

        ParkingGame.UI.SteeringButtonsControll steering = Add<ParkingGame.UI.SteeringButtonsControll>("SteeringButtons", hud);
        steering.buttonsSteeringButton = Gui<Button>("ButtonsSteering", steering.transform, 400f, 200f, 80f, 80f);
        steering.tiltSteeringButton = Gui<Button>("TiltSteering", steering.transform, 500f, 200f, 80f, 80f);

        GameObject rig = Obj("FlightCamera", null);
        flight.CarCamera = Add<Camera>("Camera", rig.transform);
        flight.CarCamera.tag = "MainCamera";
        rig.AddComponent<FlightCamera>();
    }

    /// <summary>The planes' stick: the touch joystick (GUI -450, -200; 200 x 200).</summary>
    static void Joystick(Transform hud)
    {
        FlightJoystick joystick = Gui<ObserverCollider>("FlightJoystick", hud, -450f, -200f, 200f, 200f).gameObject.AddComponent<FlightJoystick>();
        joystick.joystickTotal = Obj("Total", joystick.transform);
        joystick.joystickOuterRing = Add<exSprite>("Outer", joystick.joystickTotal.transform).gameObject;
        joystick.joystickPad = Add<exSprite>("Pad", joystick.joystickTotal.transform).gameObject;
    }

    /// <summary>The casual plane's HUD: the speed and altitude readouts, the waypoint arrow and the brake button (GUI 400, -200).</summary>
    static void CasualPlaneParts(Transform hud)
    {
        Obj("ArrowPP", hud);
        Font("_PPSpeedIndicator", hud);
        Font("_PPAltitudeIndicator", hud);
        Gui<ObserverCollider>("BreakButton", hud, 400f, -200f, 120f, 80f).gameObject.AddComponent<BreakButton>();
    }

    /// <summary>
    /// The helicopter's pads: on the left half of the screen its cyclic, on the right half its throttle and tail
    /// rotor, each drawn where a finger lands on no HUD part; the pads themselves do not turn.
    /// </summary>
    static void HelicopterParts(Transform hud)
    {
        DynamicDpad cyclic = Add<DynamicDpad>("Cyclic", hud);
        cyclic.gameObject.AddComponent<CyclicController>().movementSpeed = 0f;
        DynamicDpad throttle = Add<DynamicDpad>("ThrottleTail", hud);
        throttle.gameObject.AddComponent<ThrottleTailController>().movementSpeed = 0f;
        throttle.screenArea = new Rect(0.5f, 0f, 0.5f, 1f);
        foreach (DynamicDpad pad in new[] { cyclic, throttle })
        {
            ExampleDpadRendering drawing = pad.gameObject.AddComponent<ExampleDpadRendering>();
            drawing.dynamicDpad = pad;
            drawing.dpad = Add<exSprite>("Pad", pad.transform).gameObject;
            drawing.dpadKnob = Add<exSprite>("Knob", pad.transform).gameObject;
            drawing.dpad.SetActive(false);
            drawing.dpadKnob.SetActive(false);
        }
    }

    // ---- level elements ----

    /// <summary>A checkpoint of a flight: a 20 x 20 waypoint trigger, a target on the radar and the map.</summary>
    static GameObject Checkpoint()
    {
        BoxCollider box = Trigger("Checkpoint", new Vector3(20f, 20f, 2f));
        box.gameObject.AddComponent<ParkingGame.Waypoints.Waypoint>();
        MRObjectDetectedOnRadar target = box.gameObject.AddComponent<MRObjectDetectedOnRadar>();
        target.objectType = Radar3DObjectType.TARGET;
        target.alwaysShowOnRadar = true;
        return box.gameObject;
    }

    /// <summary>A standing person (an obstacle) whose mode the level sets.</summary>
    static GameObject Seller()
    {
        BoxCollider person = Add<BoxCollider>("Seller");
        person.center = new Vector3(0f, 0.9f, 0f);
        person.size = new Vector3(0.6f, 1.8f, 0.6f);
        person.gameObject.AddComponent<Animator>();
        person.gameObject.AddComponent<StaticCharacter>();
        return person.gameObject;
    }

    /// <summary>A spectator whose animation the level sets.</summary>
    static GameObject Spectator()
    {
        StaticHumanAnimatorController human = Obj("Spectator", null, typeof(Animator), typeof(StaticHumanAnimatorController)).GetComponent<StaticHumanAnimatorController>();
        human.humanAnimator = human.GetComponent<Animator>();
        return human.gameObject;
    }

    /// <summary>Two loose crates whose bodies are woken when the level loads.</summary>
    static GameObject Cargo()
    {
        GameObject cargo = Obj("Cargo", null, typeof(LevelElement), typeof(AdditionalRigidbodyHelper));
        for (int i = 0; i < 2; i++)
        {
            Rigidbody crate = Add<Rigidbody>("Crate" + i, cargo.transform);
            crate.transform.localPosition = new Vector3(0f, 0.5f, 2f * i);
            crate.gameObject.AddComponent<BoxCollider>();
        }
        return cargo;
    }

    // ---- audio ----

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

    // ---- demo ----

    /// <summary>
    /// The demo scene of the test cars and the asset demos, on the city's ground: a cube car at x -10 and a braking
    /// rig (500 kg, four wheel colliders) at x 10, both run by the demo's throttle and steering controls; a side
    /// camera on the cube car with the image effects; a look camera turned by a pad on the left half of the screen;
    /// and the demo menu's button.
    /// </summary>
    public static void Demo()
    {
        Camera gui = GuiCamera(true);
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
        rig.wheelColliders = WheelColliders(rig.transform);

        SideScrollerCamera side = Add<SideScrollerCamera>("SideCamera");
        side.target = cube;
        GameObject effects = side.gameObject;
        effects.AddComponent<Camera>();
        effects.AddComponent<GrayscaleEffect>().shader = Shader.Find("Hidden/Grayscale Effect");
        effects.GetComponent<GrayscaleEffect>().rampOffset = 0.25f;
        effects.AddComponent<ColorCorrectionEffect>().shader = Shader.Find("Hidden/Color Correction Effect");
        effects.AddComponent<SepiaToneEffect>().shader = Shader.Find("Hidden/Sepiatone Effect");
        effects.AddComponent<TwirlEffect>().shader = Shader.Find("Hidden/Twirt Effect Shader");
        effects.AddComponent<VortexEffect>().shader = Shader.Find("Hidden/Twist Effect");

        Obj("LookCamera", null, typeof(Camera), typeof(DynamicDpad), typeof(MouseLook));
        Obj("DemoMenu", gui.transform, typeof(MenuButtonDemo));
    }
}
