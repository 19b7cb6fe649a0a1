using System.Collections.Generic;
using GameStateRecording;
using ParkingGame.Cameras;
using ParkingGame.TrafficCommon;
using ParkingGame.Traffic_v2;
using ParkingGame.Traffic_v2.Pool;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Traffic: the city's lanes, crossing and signs; the game scene's traffic, pedestrian and GPS managers with the minimap,
/// the map and its button; the level elements of a level's traffic; and their prefabs.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The game scene's traffic (a pool of 6 cars), pedestrians (2), GPS with its arrows laid 20 m apart (the lanes'
    /// point spacing), the minimap, and on the HUD the map with the button that opens it; the event system sends the
    /// HUD's taps to them.
    /// </summary>
    public static void TrafficManagers()
    {
        TrafficManager traffic = Add<TrafficManager>("TrafficManager");
        traffic.enabledNewTraffic = true;
        traffic.vehicleData.Add(new TrafficVehiclePoolData { vehicleType = TrafficVehicleType.Car, vehiclePrefab = EngineHost.CreatePrefab(TrafficCar), defaultVehiclePool = 6 });

        PedestrianManager pedestrians = Add<PedestrianManager>("PedestrianManager");
        pedestrians.pedestrianData.Add(new PedestrianPoolData { pedestrianPrefab = EngineHost.CreatePrefab(Pedestrian), defaultPedestrianPool = 2 });

        TrafficGPS gps = Add<TrafficGPS>("TrafficGPS");
        gps.useTrafficPoints = true;
        gps.useMap = true;
        gps.distanceBetweenArrows = 20f;
        gps.arrowPrefab = EngineHost.CreatePrefab(() => { GameObject arrow = Obj("Arrow", null); Obj("Mesh", arrow.transform, typeof(MeshRenderer)); return arrow; });
        gps.defaultArrowMaterial = ArrowMaterial(Color.white);
        gps.lightArrowMaterial = ArrowMaterial(Color.white);
        gps.lightArrowMaterial2 = ArrowMaterial(Color.white);
        gps.highlightArrowMaterial = ArrowMaterial(Color.yellow);
        gps.minimapCamera = Add<Camera>("MinimapCamera");
        gps.minimapCamera.gameObject.AddComponent<GPSCameraPlayer>();
        gps.minimapCamera.orthographic = true;
        gps.minimapCamera.orthographicSize = 100f;
        gps.minimapCamera.transform.eulerAngles = new Vector3(90f, 0f, 0f);

        // The map lies in front of the end screen, beyond the city's roads.
        GPSMapUITmp ui = Add<GPSMapUITmp>("GPSMapUI", Hud());
        ui.transform.localPosition = new Vector3(0f, 0f, 400f);
        ui.minimap = Obj("Minimap", ui.transform, typeof(RectTransform), typeof(GPSMiniMap));
        ui.minimap.GetComponent<GPSMiniMap>().trafficCarIconPrefab = EngineHost.CreatePrefab(CarIcon);
        GPSMarkerPlayer player = Obj("PlayerIcon", ui.minimap.transform, typeof(RectTransform), typeof(GPSMarkerPlayer)).GetComponent<GPSMarkerPlayer>();
        player.constantUpdate = true;
        player.applyRotation = true;
        ui.map = Obj("Map", ui.transform, typeof(RectTransform), typeof(CanvasRenderer), typeof(GPSMapGetTarget), typeof(GPSPath), typeof(BoxCollider));
        ui.map.GetComponent<GPSPath>().isMap = true;
        ui.map.layer = GuiLayer;
        ui.map.GetComponent<BoxCollider>().size = new Vector3(1280f, 720f, 1f);
        ui.map.SetActive(false);

        UnityEngine.UI.Button open = Gui<UnityEngine.UI.Button>("MapButton", Hud(), -580f, 100f, 100f, 100f);
        open.transform.localPosition += Vector3.forward * 10f;
        open.onClick.AddListener(ui.OpenMap);
        Add<EventSystem>("EventSystem");
        Hud().gameObject.AddComponent<PhysicsRaycaster>().eventMask = 1 << GuiLayer;
    }

    /// <summary>
    /// The city's roads: one-way lanes of points 20 m apart, each allowing 30 km/h on its sign. The main road runs
    /// through the levels' start (the origin, heading +z) to z 80; after it the stop-sign lane (z 100-140) leads to a
    /// junction at z 150, from which lanes go west, north, and east through a crossing with lights at x 60. A lane far to
    /// the south, away from the start; a pavement beside the main road. Which cars drive where is each level's own (its
    /// routes element); the signs that score the driving are the comfort levels' own (their road-signs element).
    /// </summary>
    public static void CityRoads()
    {
        TrafficLineGroup main = Lane("Main", new Vector3(0f, 0f, -20f), 0f, 6);
        main.incomingSide = CrossroadSide.Bottom;
        TrafficLineGroup stop = Lane("Stop", new Vector3(0f, 0f, 100f), 0f, 3);
        stop.incomingSide = CrossroadSide.Bottom;
        stop.stopSign = true;
        TrafficLineGroup west = Lane("West", new Vector3(-10f, 0f, 150f), 270f, 4);
        west.outgoingSide = CrossroadSide.Left;
        TrafficLineGroup north = Lane("North", new Vector3(0f, 0f, 160f), 0f, 6);
        TrafficLineGroup east = Lane("East1", new Vector3(10f, 0f, 150f), 90f, 3);
        east.outgoingSide = CrossroadSide.Right;
        east.incomingSide = CrossroadSide.Left;
        east.crossing = Add<TrafficCrossing>("Crossing");
        east.crossing.transform.position = new Vector3(60f, 0f, 150f);
        TrafficLineGroup across = Lane("East2", new Vector3(70f, 0f, 150f), 90f, 4);
        across.outgoingSide = CrossroadSide.Right;
        Connect(main, stop, ParkingGame.Traffic_v2.Direction.Straight);
        Connect(stop, west, ParkingGame.Traffic_v2.Direction.Left);
        Connect(stop, north, ParkingGame.Traffic_v2.Direction.Straight);
        Connect(stop, east, ParkingGame.Traffic_v2.Direction.Right);
        Connect(east, across, ParkingGame.Traffic_v2.Direction.Straight);
        Lane("Far", new Vector3(40f, 0f, -110f), 180f, 7);
        Lane("Pavement", new Vector3(-7f, 0f, -30f), 0f, 4).pointType = PointType.Pavement;
    }

    /// <summary>
    /// A straight lane of count points 20 apart, heading along yaw, alone on its road (so it has no side lanes); its
    /// speed-limit sign stands on a thin post beside its start and turns to the driving camera.
    /// </summary>
    static TrafficLineGroup Lane(string guid, Vector3 position, float yaw, int count)
    {
        TrafficLineGroup lane = Add<TrafficLineGroup>(guid, Obj("Road " + guid, null).transform);
        lane.GUID = guid;
        lane.transform.position = position;
        for (int i = 0; i < count; i++)
        {
            lane.points.Add(new TrafficPointData(Quaternion.Euler(0f, yaw, 0f) * new Vector3(0f, 0f, 20f * i), new Vector3(0f, yaw, 0f)) { transitionLength = i > 0 ? 20f : 0f });
        }
        lane.lineDistance = 20f * (count - 1);
        lane.maxAllowedSpeed = 30f;
        Transform post = Obj("SpeedLimitPost", lane.transform).transform;
        post.localPosition = Quaternion.Euler(0f, yaw, 0f) * new Vector3(3f, 0f, 0f);
        post.localScale = new Vector3(0.1f, 2f, 0.1f);
        lane.speedLimitSign = Obj("SpeedLimit", post, typeof(TextMesh), typeof(IgnorParentScale), typeof(SmartRotateToCamera));
        return lane;
    }

    /// <summary>Links the end of a lane straight on to the start of the next.</summary>
    static void Connect(TrafficLineGroup from, TrafficLineGroup to, ParkingGame.Traffic_v2.Direction direction)
    {
        Vector3 end = from.transform.position + from.points[from.points.Count - 1].position;
        float length = Vector3.Distance(end, to.transform.position + to.points[0].position);
        from.nextGroups.Add(new GroupConnection { group = to, direction = direction, transitionLength = length });
    }

    /// <summary>
    /// The city's signs that score comfort points (a level element of the comfort levels, placed at the city's origin):
    /// the stop sign of the lane after the main road, and a no-entry sign at the east lane's end.
    /// </summary>
    static GameObject RoadSigns()
    {
        Transform signs = Obj("RoadSigns", null, typeof(ParkingGame.Levels.LevelElement)).transform;
        RoadSign<SignStop>("StopSign", new Vector3(0f, 0f, 130f), 0f).transform.SetParent(signs, false);
        RoadSign<NoEntrySign>("NoEntrySign", new Vector3(140f, 0f, 150f), 270f).transform.SetParent(signs, false);
        return signs.gameObject;
    }

    /// <summary>
    /// A sign facing along yaw: its start-line trigger covers the 10 m zone ahead of it, the end-line trigger the last
    /// metre of that zone; both react to the "Vehicle" layer.
    /// </summary>
    static T RoadSign<T>(string name, Vector3 position, float yaw) where T : Sign
    {
        T sign = Add<T>(name);
        sign.transform.position = position;
        sign.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        SignLine<SignStartLineTrigger>(sign, 5f, 10f);
        SignLine<SignEndLineTrigger>(sign, 9.5f, 1f);
        return sign;
    }

    static void SignLine<T>(Sign sign, float z, float depth) where T : SignTrigger
    {
        BoxCollider box = Add<BoxCollider>(typeof(T).Name, sign.transform);
        box.isTrigger = true;
        box.center = new Vector3(0f, 1f, z);
        box.size = new Vector3(6f, 2f, depth);
        box.gameObject.AddComponent<T>().triggerLayer = 1 << VehicleLayer;
    }

    /// <summary>A level's traffic (a level element): the routes and the disabled lanes that its level file gives.</summary>
    static GameObject TrafficRoutes()
    {
        return Obj("TrafficRoutes", null, typeof(TrafficRouteContainer), typeof(TrafficRouteSerializer));
    }

    /// <summary>A level's trigger (6 m wide) that starts the cars of the traffic group its level file gives when the vehicle drives in.</summary>
    static GameObject TrafficTrigger()
    {
        return Trigger("TrafficGroupTrigger", new Vector3(6f, 3f, 2f)).gameObject.AddComponent<TrafficGroupTrigger>().gameObject;
    }

    /// <summary>A car's icon on the minimap: placed by its direction and distance from the player.</summary>
    static GameObject CarIcon()
    {
        GPSMarker marker = Obj("CarIcon", null, typeof(MeshRenderer), typeof(GPSMarker)).GetComponent<GPSMarker>();
        marker.minimapMarker = true;
        marker.constantUpdate = true;
        return marker.gameObject;
    }

    static Material ArrowMaterial(Color color)
    {
        Material material = new Material(Shader.Find("Diffuse"));
        material.SetColor("_Color", color);
        return material;
    }

    /// <summary>
    /// A traffic car: four wheels (the front ones drive and steer) with their models and an anti-roll bar, a body that
    /// the player's car hits, and slowing down over 30 m to a stop 3 m before the player's car or the road end.
    /// </summary>
    static GameObject TrafficCar()
    {
        GameObject car = Obj("TrafficCar", null, typeof(Rigidbody), typeof(TrafficCarBehaviour), typeof(RouteWrapperTraffic_v2), typeof(NewTrafficCarStateRecorder), typeof(TrafficCarAntiRollBar), typeof(TrafficCarVisualUpdate));
        car.GetComponent<Rigidbody>().mass = 1000f;
        TrafficCarBehaviour behaviour = car.GetComponent<TrafficCarBehaviour>();
        behaviour.brakingCurve = new AnimationCurve(new Keyframe(3f, 0f), new Keyframe(33f, 15f));
        behaviour.crashLayer = 1 << VehicleLayer;
        behaviour.wheelColliders = WheelColliders(car.transform);
        TrafficCarVisualUpdate visual = car.GetComponent<TrafficCarVisualUpdate>();
        visual.wheelTransforms = new List<Transform>();
        foreach (WheelCollider wheel in behaviour.wheelColliders)
        {
            visual.wheelTransforms.Add(Shape(Obj("WheelModel", car.transform), Vector3.zero, Vector3.one).transform);
        }
        TrafficCarAntiRollBar antiRoll = car.GetComponent<TrafficCarAntiRollBar>();
        antiRoll.frontLeft = behaviour.wheelColliders[0];
        antiRoll.frontRight = behaviour.wheelColliders[1];
        antiRoll.backLeft = behaviour.wheelColliders[2];
        antiRoll.backRight = behaviour.wheelColliders[3];
        BoxCollider body = Shape(Obj("Body", car.transform, typeof(TrafficCarBody)), new Vector3(0f, 1f, 0f), new Vector3(2f, 1f, 4f)).AddComponent<BoxCollider>();
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(2f, 1f, 4f);
        return car;
    }

    static GameObject Pedestrian()
    {
        return Obj("Pedestrian", null, typeof(PedestrianBehaviour), typeof(PedestrianStateRecorder));
    }
}
