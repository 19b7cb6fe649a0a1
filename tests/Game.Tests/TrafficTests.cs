using System.Collections.Generic;
using System.Linq;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.TrafficCommon;
using ParkingGame.Traffic_v2;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Traffic cars, pedestrians, GPS guidance and the map, on roads of the city scenery; the player's car stands at the origin facing +z.</summary>
public class TrafficTests : FreshGame
{
    static Transform Player { get { return GameManager.Instance.Vehicle.transform; } }

    static TrafficCarBehaviour Car(int i = 0) { return TrafficManager.Instance.activeTrafficCars[i]; }

    [Fact]
    public void CarsSpawnAroundThePlayerAndGoBackToThePoolFarAway()
    {
        TrafficLineGroup a = null;
        Scenes.StartTrafficLevel(() =>
        {
            a = Scenes.Lane("A", new Vector3(4f, 0f, -20f), 0f);
            Scenes.Route(SpawnType.Certain, 1, a);
            Scenes.Route(SpawnType.Optional, 1, Scenes.Lane("F", new Vector3(120f, 0f, 200f), 0f));
        });
        TrafficCarBehaviour certain = Assert.Single(TrafficManager.Instance.activeTrafficCars);
        Assert.Equal(a.points[1].cachedGlobalPosition.z, certain.transform.position.z, 2);

        // The optional point comes into the 100-150 m ring round the player: ahead, in the camera's sight, it stays empty.
        Player.position = new Vector3(120f, 0f, 100f);
        EngineHost.RunSeconds(1f);
        Assert.Single(TrafficManager.Instance.activeTrafficCars);
        Player.position = new Vector3(0f, 0f, 220f);
        EngineHost.RunSeconds(1f);
        TrafficCarBehaviour optional = Car(1);
        Assert.Equal(120f, optional.transform.position.x, 2);

        Player.position = new Vector3(0f, 0f, -100f);
        EngineHost.RunFrames(5);
        Assert.False(optional.gameObject.activeSelf);
        Assert.Equal(new[] { certain }, TrafficManager.Instance.activeTrafficCars);
    }

    [Fact]
    public void ACarDrivesItsLaneUnderTheLimitOnItsSignAndGoesBackToThePoolAtTheRouteEnd()
    {
        TrafficLineGroup a = null;
        Scenes.StartTrafficLevel(() =>
        {
            a = Scenes.Lane("A", new Vector3(4f, 0f, -20f), 0f, 5);
            a.maxAllowedSpeed = 30f;
            a.speedLimitSign = Scenes.Obj("SpeedLimit", a.transform, typeof(TextMesh));
            Scenes.Route(SpawnType.Certain, 0, a);
        });
        Assert.Equal("30", a.speedLimitSign.GetComponent<TextMesh>().text);
        TrafficCarBehaviour car = Car();
        GameManager.Instance.StartGame();
        float top = 0f;
        Vector3 last = car.transform.position;
        for (int i = 0; i < 1200 && car.gameObject.activeSelf; i++)
        {
            last = car.transform.position;
            top = Mathf.Max(top, car.CarRigidbody.velocity.magnitude);
            EngineHost.Frame();
        }
        Assert.Empty(TrafficManager.Instance.activeTrafficCars);
        Assert.False(car.gameObject.activeSelf);
        Assert.Equal(4f, last.x, 1);
        Assert.InRange(last.z, 50f, 60f);
        Assert.InRange(top, 8f, 30f / 3.6f + 0.3f);
    }

    [Fact]
    public void ACarOnALoopingRouteStartsOverAtItsSpawnPoint()
    {
        Scenes.StartTrafficLevel(() => Scenes.Route(SpawnType.Certain, 0, Scenes.Lane("A", new Vector3(4f, 0f, -20f), 0f, 3)).RoadEndAction = RoadEndAction.Loop);
        TrafficCarBehaviour car = Car();
        GameManager.Instance.StartGame();
        float far = 0f;
        for (int i = 0; i < 1200 && (far < 5f || car.transform.position.z > -19f); i++)
        {
            EngineHost.Frame();
            far = Mathf.Max(far, car.transform.position.z);
        }
        Assert.Equal(-20f, car.transform.position.z, 1);
        Assert.True(car.gameObject.activeSelf);
        Assert.Equal(new[] { car }, TrafficManager.Instance.activeTrafficCars);
    }

    [Fact]
    public void CarsHaltAtAStopSignAndWaitForTheirGreenLightAtACrossing()
    {
        TrafficLineGroup left = null, across = null, stop = null, after = null;
        Scenes.StartTrafficLevel(() =>
        {
            left = Scenes.Lane("L", new Vector3(20f, 0f, 60f), 90f, 3);
            left.incomingSide = CrossroadSide.Left;
            left.crossing = Scenes.Add<TrafficCrossing>("Crossing");
            across = Scenes.Lane("X", new Vector3(80f, 0f, 60f), 90f, 3);
            across.outgoingSide = CrossroadSide.Right;
            Scenes.Connect(left, across);
            Scenes.Route(SpawnType.Certain, 0, left, across);

            stop = Scenes.Lane("S", new Vector3(-20f, 0f, 60f), 270f, 3);
            stop.stopSign = true;
            after = Scenes.Lane("T", new Vector3(-70f, 0f, 60f), 270f, 3);
            after.outgoingSide = CrossroadSide.Bottom;
            Scenes.Connect(stop, after);
            Scenes.Route(SpawnType.Certain, 0, stop, after);
        });
        TrafficCarBehaviour crossing = Car(0), halting = Car(1);
        GameManager.Instance.StartGame();
        float halted = 0f;
        // At most 20 s: the level's clock stops while it is paused or over.
        for (int frame = 0; frame < 1200 && GameManager.Instance.ElapsedTime < 15.5f; frame++)
        {
            EngineHost.Frame();
            if (halting.Sign && halting.CurrentVelocity < 0.005f) halted += Time.deltaTime;
        }
        Assert.InRange(halted, 0.45f, 0.55f);
        Assert.True(halting.transform.position.x < -60f);
        Assert.True(crossing.WaitingOnCrossroad);
        Assert.InRange(crossing.transform.position.x, 50f, 60f);

        for (int frame = 0; frame < 60 && GameManager.Instance.ElapsedTime < 16.1f; frame++) EngineHost.Frame();
        Assert.True(crossing.OnCrossroad);
        EngineHost.RunSeconds(6f);
        Assert.True(crossing.transform.position.x > 80f);
        Assert.False(crossing.OnCrossroad);
    }

    [Fact]
    public void TriggeredTrafficStartsWhenThePlayerTouchesItsTrigger()
    {
        Scenes.StartTrafficLevel(() => Scenes.Route(SpawnType.Certain, 0, Scenes.Lane("A", new Vector3(4f, 0f, 20f), 0f)).Triggered = true);
        TrafficCarBehaviour car = Car();
        GameManager.Instance.StartGame();
        EngineHost.RunSeconds(1f);
        Assert.Equal(20f, car.transform.position.z, 2);

        // The level's trigger of traffic group 0, where the player's car stands.
        BoxCollider box = Scenes.Add<BoxCollider>("TrafficTrigger");
        box.isTrigger = true;
        box.size = new Vector3(4f, 4f, 4f);
        box.gameObject.AddComponent<TrafficGroupTrigger>().trafficGroupID = 0;
        EngineHost.RunSeconds(2f);
        Assert.True(car.transform.position.z > 22f);
    }

    [Fact]
    public void RoutesAndDisabledLanesSaveAndLoadWithTheLevel()
    {
        TrafficLineGroup a = null, b = null;
        Scenes.StartTrafficLevel(() =>
        {
            a = Scenes.Lane("A", new Vector3(4f, 0f, -20f), 0f);
            b = Scenes.Lane("B", new Vector3(4f, 0f, 60f), 0f);
            Scenes.Route(SpawnType.Optional, 2, a, b).RoadEndAction = RoadEndAction.Loop;
        });
        TrafficRouteSerializer element = Scenes.Routes().gameObject.AddComponent<TrafficRouteSerializer>();
        element.RouteContainer.disabledGroups.Add("B");
        byte[] saved = Serializer.SerializeXML(element.ElementSerializable);

        element.RouteContainer.routes = new List<TrafficRoute>();
        element.ElementSerializable = Serializer.DeserializeXML<LevelElementSerializable>(saved);
        TrafficRoute route = Assert.Single(element.RouteContainer.routes);
        Assert.Equal(new[] { "A", "B" }, route.GroupsGUIDS);
        Assert.Equal(RoadEndAction.Loop, route.RoadEndAction);
        Assert.Equal(new[] { 2 }, route.SpawnPoints.Select(p => p.PointId));
        Assert.Equal(SpawnType.Optional, route.SpawnPoints[0].SpawnType);
        Assert.True(b.Disabled);
        Assert.False(a.Disabled);
    }

    [Fact]
    public void PedestriansSpawnOnThePavementAndWalk()
    {
        Scenes.StartTrafficLevel(() =>
        {
            Scenes.Lane("P", new Vector3(-8f, 0f, -30f), 0f).pointType = PointType.Pavement;
            Scenes.Routes();
        });
        List<PedestrianBehaviour> walkers = PedestrianManager.Instance.ActivePedestrians.ToList();
        Assert.Equal(2, walkers.Count);
        Vector3[] before = walkers.Select(p => p.transform.position).ToArray();

        EngineHost.RunSeconds(2f);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(-8f, walkers[i].transform.position.x, 3);
            Assert.InRange(Vector3.Distance(before[i], walkers[i].transform.position), 1.9f, 3.3f);
        }
    }

    [Fact]
    public void AClickOnTheMapSetsATargetTheArrowsAndTheMapRouteLeadTo()
    {
        TrafficLineGroup a = null, d = null;
        Scenes.StartTrafficLevel(() =>
        {
            a = Scenes.Lane("A", new Vector3(4f, 0f, -20f), 0f);
            d = Scenes.Lane("D", new Vector3(10f, 0f, 44f), 90f);
            Scenes.Connect(a, d, ParkingGame.Traffic_v2.Direction.Right);
        });
        GPSMapUITmp ui = Object.FindObjectOfType<GPSMapUITmp>();
        ui.OpenMap();
        Assert.False(ui.minimap.activeSelf);
        Assert.False(TrafficGPS.Instance.minimapCamera.gameObject.activeSelf);

        // The map shows the world at half scale, z up: (30, 22) on it is (60, 0, 44).
        ui.map.GetComponent<GPSMapGetTarget>().OnPointerClick(new PointerEventData { position = new Vector2(30f, 22f) });
        EngineHost.Frame();
        TrafficGPS gps = TrafficGPS.Instance;
        Assert.Equal(new[] { a, d }, gps.path);
        Assert.Equal(new[] { 3, 2 }, gps.pathDirections);
        Assert.Equal(new Vector3(60f, 10001f, 44f), gps.pathPointsPositions.Last());
        Vector3[] strip = ui.map.GetComponent<GPSPath>()._vericles;
        Assert.Equal(new Vector3(30f, 22f, 0f), (strip[strip.Length - 2] + strip[strip.Length - 1]) / 2f);

        EngineHost.RunFrames(3);
        Assert.Contains(gps.GetComponentsInChildren<Renderer>(), r => r.enabled);
    }

    [Fact]
    public void TheMinimapFollowsThePlayerAndShowsTheTrafficCars()
    {
        Scenes.StartTrafficLevel(() => Scenes.Route(SpawnType.Certain, 1, Scenes.Lane("A", new Vector3(4f, 0f, -20f), 0f)));
        GPSMarker[] icons = Object.FindObjectOfType<GPSMiniMap>().GetComponentsInChildren<GPSMarker>(true).Where(m => !(m is GPSMarkerPlayer)).ToArray();
        Assert.Equal(2, icons.Length);
        GPSMarker shown = Assert.Single(icons, m => m.gameObject.activeSelf);
        EngineHost.Frame();
        // 4 m to the right: 4 * 2 / orthographic size 100 * marker modifier 64.
        Assert.Equal(4f * 2f / 100f * 64f, shown.transform.localPosition.x, 1);

        Player.position = new Vector3(10f, 0f, 5f);
        Player.eulerAngles = new Vector3(0f, 30f, 0f);
        EngineHost.RunFrames(3);
        Transform cam = TrafficGPS.Instance.minimapCamera.transform;
        Assert.Equal(new Vector3(10f, 1050f, 5f), cam.position);
        Assert.Equal(30f, cam.eulerAngles.y, 3);
        Assert.Equal(330f, Object.FindObjectOfType<GPSMarkerPlayer>().transform.eulerAngles.z, 3);
    }

    [Fact]
    public void AStopSignRewardsAStopInItsZoneAndPenalisesDrivingThrough()
    {
        Scenes.StartTrafficLevel(() => { });
        Scenes.StopSign(new Vector3(0f, 0f, 10f));
        ComfortPoints points = ComfortPoints.Instance;

        Player.position = new Vector3(0f, 0f, 14f);
        EngineHost.RunFrames(3);
        Assert.Equal(540f, points.currentPoints);

        Player.position = new Vector3(0f, 0f, -10f);
        EngineHost.Frame();
        GameManager.Instance.Vehicle.Rigidbody.velocity = new Vector3(0f, 0f, 10f);
        EngineHost.RunSeconds(3f);
        Assert.True(Player.position.z > 19f);
        Assert.Equal(500f, points.currentPoints);
    }

    [Fact]
    public void PlacementHelpersSnapToTheRoadAndUndoTheParentScale()
    {
        Scenes.Add<Road>("Road").transform.position = new Vector3(0f, 2f, 0f);
        MovementHelper plain = Scenes.Add<MovementHelper>("Plain");
        plain.Snap();
        Assert.Equal(2f, plain.transform.localPosition.y);

        BoxCollider box = Scenes.Add<BoxCollider>("Box");
        box.size = new Vector3(1f, 2f, 1f);
        ColliderMovementHelper boxed = box.gameObject.AddComponent<ColliderMovementHelper>();
        boxed.Snap();
        Assert.Equal(3f, boxed.transform.localPosition.y);

        Transform parent = Scenes.Obj("Parent", null).transform;
        parent.localScale = new Vector3(4f, 1f, 1f);
        Transform child = Scenes.Add<IgnorParentScale>("Child", parent).transform;
        EngineHost.RunFrames(2);
        Assert.Equal(0.25f, child.localScale.x);
    }

    [Fact]
    public void ARewindPutsCarsAndPedestriansBackWhereTheyWereAndTheyGoOnFromThere()
    {
        Scenes.StartTrafficLevel(() =>
        {
            Scenes.Route(SpawnType.Certain, 0, Scenes.Lane("A", new Vector3(4f, 0f, -20f), 0f, 5));
            Scenes.Lane("P", new Vector3(-8f, 0f, -30f), 0f).pointType = PointType.Pavement;
        });
        TrafficCarBehaviour car = Car();
        PedestrianBehaviour walker = PedestrianManager.Instance.ActivePedestrians[0];
        GameManager.Instance.StartGame();
        EngineHost.RunSeconds(1f);
        float then = GameManager.Instance.ElapsedTime;
        Vector3 carThen = car.transform.position, walkerThen = walker.transform.position;
        EngineHost.RunSeconds(2f);

        GameStateRecorder.Instance.StartRewind();
        GameStateRecorder.Instance.SetTime(then);
        Assert.Equal(carThen, car.transform.position);
        Assert.Equal(walkerThen, walker.transform.position);
        GameStateRecorder.Instance.StopRewind(GameStateRecorder.StopRewindMethod.Regular);
        EngineHost.RunSeconds(1f);
        Assert.True(car.transform.position.z > carThen.z + 3f);
        Assert.NotEqual(walkerThen, walker.transform.position);
    }
}
