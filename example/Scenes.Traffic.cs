using System;
using System.Collections.Generic;
using GameStateRecording;
using ParkingGame.Scoring;
using ParkingGame.TrafficCommon;
using ParkingGame.Traffic_v2;
using ParkingGame.Traffic_v2.Pool;
using UnityEngine;

/// <summary>Traffic: lane groups and routes, the traffic, pedestrian and GPS managers with the minimap and map, signs, and their prefabs.</summary>
public static partial class Scenes
{
    /// <summary>
    /// Starts the free-drive level with the traffic, pedestrian and GPS managers, the comfort points that signs
    /// score, and what roads adds (lanes, routes), until the vehicle is in (a second at most).
    /// </summary>
    public static void StartTrafficLevel(Action roads)
    {
        StartLevel(() => { Add<ComfortPoints>("ComfortPoints").objectsToDisableOnCutScene = new GameObject[0]; TrafficManagers(); roads(); });
        for (int i = 0; i < 60 && !ParkingGame.Gameplay.GameManager.Instance.IsLevelLoaded; i++) EngineHost.Frame();
    }

    /// <summary>A lane group of the points (relative to its position), alone on its road under "Roads" so it has no side lanes.</summary>
    public static TrafficLineGroup Lane(string guid, Vector3 position, float yaw, params Vector3[] points)
    {
        GameObject roads = GameObject.Find("Roads") ?? Obj("Roads", null);
        TrafficLineGroup lane = Add<TrafficLineGroup>(guid, Obj("Road " + guid, roads.transform).transform);
        lane.GUID = guid;
        lane.transform.position = position;
        for (int i = 0; i < points.Length; i++)
        {
            lane.points.Add(new TrafficPointData(points[i], new Vector3(0f, yaw, 0f)) { transitionLength = i > 0 ? Vector3.Distance(points[i - 1], points[i]) : 0f });
        }
        return lane;
    }

    /// <summary>A straight lane of count points 20 apart, heading along yaw.</summary>
    public static TrafficLineGroup Lane(string guid, Vector3 position, float yaw, int count = 4)
    {
        Vector3[] points = new Vector3[count];
        for (int i = 0; i < count; i++) points[i] = Quaternion.Euler(0f, yaw, 0f) * new Vector3(0f, 0f, 20f * i);
        TrafficLineGroup lane = Lane(guid, position, yaw, points);
        lane.lineDistance = 20f * (count - 1);
        return lane;
    }

    /// <summary>Links the end of a lane straight on to the start of the next.</summary>
    public static void Connect(TrafficLineGroup from, TrafficLineGroup to, ParkingGame.Traffic_v2.Direction direction = ParkingGame.Traffic_v2.Direction.Straight)
    {
        Vector3 end = from.transform.position + from.points[from.points.Count - 1].position;
        float length = Vector3.Distance(end, to.transform.position + to.points[0].position);
        from.nextGroups.Add(new GroupConnection { group = to, direction = direction, transitionLength = length });
    }

    /// <summary>The routes container with one route over the lanes and a spawn point on the first one.</summary>
    public static TrafficRoute Route(SpawnType spawn, int pointId, params TrafficLineGroup[] lanes)
    {
        TrafficRoute route = new TrafficRoute();
        foreach (TrafficLineGroup lane in lanes) route.GroupsGUIDS.Add(lane.GUID);
        route.SpawnPoints.Add(new SpawnPoint { PointId = pointId, SpawnType = spawn, VehicleType = TrafficVehicleType.Car, PreferedVehicle = PreferedVehicle.Defined });
        Routes().routes.Add(route);
        return route;
    }

    /// <summary>The scenery's routes container.</summary>
    public static TrafficRouteContainer Routes()
    {
        GameObject go = GameObject.Find("TrafficRoutes") ?? Obj("TrafficRoutes", null, typeof(TrafficRouteContainer));
        return go.GetComponent<TrafficRouteContainer>();
    }

    /// <summary>The game scene's traffic (a pool of 2 cars), pedestrians (2), GPS with its arrows, the minimap and map.</summary>
    public static void TrafficManagers()
    {
        TrafficManager traffic = Add<TrafficManager>("TrafficManager");
        traffic.enabledNewTraffic = true;
        traffic.vehicleData.Add(new TrafficVehiclePoolData { vehicleType = TrafficVehicleType.Car, vehiclePrefab = EngineHost.CreatePrefab(TrafficCar), defaultVehiclePool = 2 });

        PedestrianManager pedestrians = Add<PedestrianManager>("PedestrianManager");
        pedestrians.pedestrianData.Add(new PedestrianPoolData { pedestrianPrefab = EngineHost.CreatePrefab(Pedestrian), defaultPedestrianPool = 2 });

        TrafficGPS gps = Add<TrafficGPS>("TrafficGPS");
        gps.useTrafficPoints = true;
        gps.useMap = true;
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

        GPSMapUITmp ui = Add<GPSMapUITmp>("GPSMapUI");
        ui.minimap = Obj("Minimap", ui.transform, typeof(RectTransform), typeof(GPSMiniMap));
        ui.minimap.GetComponent<GPSMiniMap>().trafficCarIconPrefab = EngineHost.CreatePrefab(CarIcon);
        GPSMarkerPlayer player = Obj("PlayerIcon", ui.minimap.transform, typeof(RectTransform), typeof(GPSMarkerPlayer)).GetComponent<GPSMarkerPlayer>();
        player.constantUpdate = true;
        player.applyRotation = true;
        ui.map = Obj("Map", ui.transform, typeof(RectTransform), typeof(CanvasRenderer), typeof(GPSMapGetTarget), typeof(GPSPath));
        ui.map.GetComponent<GPSPath>().isMap = true;
        ui.map.SetActive(false);
    }

    /// <summary>
    /// The city's roads, clear of the level start: a loop of two lanes 30 m to the right, a car driving it from the
    /// start, and a pavement beside it.
    /// </summary>
    public static void CityRoads()
    {
        TrafficLineGroup north = Lane("North", new Vector3(30f, 0f, -30f), 0f);
        TrafficLineGroup south = Lane("South", new Vector3(36f, 0f, 30f), 180f);
        Connect(north, south, ParkingGame.Traffic_v2.Direction.Right);
        Connect(south, north, ParkingGame.Traffic_v2.Direction.Right);
        // Each lane is entered by a right turn: its side is the one after the other's entry side.
        north.outgoingSide = south.outgoingSide = CrossroadSide.Left;
        Route(SpawnType.Certain, 0, north, south).RoadEndAction = RoadEndAction.Loop;
        Lane("Pavement", new Vector3(42f, 0f, -30f), 0f).pointType = PointType.Pavement;
    }

    /// <summary>
    /// A stop sign facing +z: its start-line trigger covers the 10 m zone ahead of it, the end-line trigger
    /// the last metre of that zone; both react to the "Vehicle" layer.
    /// </summary>
    public static SignStop StopSign(Vector3 position)
    {
        SignStop sign = Add<SignStop>("StopSign");
        sign.transform.position = position;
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
        box.gameObject.AddComponent<T>().triggerLayer = 1 << LayerMask.NameToLayer("Vehicle");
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

    /// <summary>A traffic car: its body with four wheels, slowing down to a stop over the last 30 m before an obstacle or the road end.</summary>
    static GameObject TrafficCar()
    {
        GameObject car = Obj("TrafficCar", null, typeof(Rigidbody), typeof(TrafficCarBehaviour), typeof(RouteWrapperTraffic_v2), typeof(NewTrafficCarStateRecorder));
        car.GetComponent<Rigidbody>().mass = 1000f;
        TrafficCarBehaviour behaviour = car.GetComponent<TrafficCarBehaviour>();
        behaviour.brakingCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(30f, 15f));
        behaviour.wheelColliders = new List<WheelCollider>();
        foreach (Vector3 p in new[] { new Vector3(-0.8f, 0.5f, 1.4f), new Vector3(0.8f, 0.5f, 1.4f), new Vector3(-0.8f, 0.5f, -1.4f), new Vector3(0.8f, 0.5f, -1.4f) })
        {
            WheelCollider wheel = Add<WheelCollider>("Wheel", car.transform);
            wheel.transform.localPosition = p;
            behaviour.wheelColliders.Add(wheel);
        }
        return car;
    }

    static GameObject Pedestrian()
    {
        return Obj("Pedestrian", null, typeof(PedestrianBehaviour), typeof(PedestrianStateRecorder));
    }
}
