using System;
using System.Collections.Generic;
using System.Linq;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.TrafficCommon;
using ParkingGame.Traffic_v2;
using UnityEngine;
using Xunit;

/// <summary>
/// Traffic cars, pedestrians, signs, GPS guidance and the map in the city, in the levels whose routes use them: level12
/// (a car through the stop sign, one through the crossing), level15 (a triggered car, a looping one, optional ones, the
/// stop-sign lane disabled), level20 (a car behind the player on the main road). The player starts at the origin
/// heading +z, on the main road.
/// </summary>
public class TrafficTests : FreshGame
{
    static Transform Player { get { return Game.Vehicle.transform; } }

    static List<TrafficCarBehaviour> Active { get { return TrafficManager.Instance.activeTrafficCars; } }

    /// <summary>The active car whose route starts on the lane.</summary>
    static TrafficCarBehaviour CarOn(string lane)
    {
        return Active.FirstOrDefault(car => ((RouteWrapperTraffic_v2)car.RouteWrapper).StartingTrafficRoute.GroupsGUIDS[0] == lane);
    }

    static TrafficLineGroup Lane(string guid)
    {
        return GameObject.Find(guid).GetComponent<TrafficLineGroup>();
    }

    [Fact]
    public void CarsSpawnAroundThePlayerAndGoBackToThePoolFarAway()
    {
        Play("level15");
        TrafficCarBehaviour certain = CarOn("West"), far = CarOn("Far");
        Near(new Vector3(-10f, 0f, 150f), certain.transform.position);
        // The optional point 136 m behind is in reach at the start; the north and east ones are not.
        Near(new Vector3(40f, 0f, -130f), far.transform.position);
        Assert.Null(CarOn("North"));
        Assert.Null(CarOn("East2"));

        // Driving on, the east lane's point comes into the 100-150 m ring round the player out of the camera's
        // sight and gets a car; the north lane's, ahead in sight, stays empty; the car behind, 200 m away, goes.
        bool east = false, north = false;
        Program.Pedal(60f, () => { east |= CarOn("East2") != null; north |= CarOn("North") != null; return Player.position.z > 110f; });
        Assert.True(east);
        Assert.False(north);
        Assert.False(far.gameObject.activeSelf);
        Assert.DoesNotContain(far, Active);
        Assert.Contains(certain, Active);
    }

    [Fact]
    public void ACarDrivesItsLaneUnderTheLimitOnItsSignAndGoesBackToThePoolAtTheRouteEnd()
    {
        Play("level12");
        Assert.Equal("30", Lane("East1").speedLimitSign.GetComponent<TextMesh>().text);
        TrafficCarBehaviour car = CarOn("East1");
        DriveAndStop(() => Game.IsGameStarted);
        float top = 0f;
        Vector3 last = car.transform.position;
        for (int i = 0; i < 3600 && car.gameObject.activeSelf; i++)
        {
            last = car.transform.position;
            top = Mathf.Max(top, car.CarRigidbody.velocity.magnitude);
            EngineHost.Frame();
        }
        Assert.Equal(GameState.Playing, Game.GameState);
        Assert.False(car.gameObject.activeSelf);
        Assert.DoesNotContain(car, Active);
        Assert.Equal(150f, last.z, 1);
        Assert.InRange(last.x, 120f, 131f);
        Assert.InRange(top, 7f, 30f / 3.6f + 0.3f);
    }

    [Fact]
    public void ACarOnALoopingRouteStartsOverAtItsSpawnPoint()
    {
        Play("level15");
        TrafficCarBehaviour car = CarOn("West");
        DriveAndStop(() => Game.IsGameStarted);
        float far = 0f;
        for (int i = 0; i < 3600 && (far > -50f || car.transform.position.x < -11f); i++)
        {
            EngineHost.Frame();
            far = Mathf.Min(far, car.transform.position.x);
        }
        Assert.Equal(-10f, car.transform.position.x, 1);
        Assert.True(car.gameObject.activeSelf);
        Assert.Contains(car, Active);
    }

    [Fact]
    public void CarsHaltAtAStopSignAndWaitForTheirGreenLightAtACrossing()
    {
        Play("level12");
        TrafficCarBehaviour halting = CarOn("Stop"), crossing = CarOn("East1");
        DriveAndStop(() => Game.IsGameStarted);
        float halted = 0f;
        // The east lane enters the crossing from its left side, which has green from 16 s of the level's clock.
        for (int frame = 0; frame < 1200 && Game.ElapsedTime < 15.5f; frame++)
        {
            EngineHost.Frame();
            if (halting.Sign && halting.CurrentVelocity < 0.005f) halted += Time.deltaTime;
        }
        Assert.InRange(halted, 0.45f, 0.55f);
        Assert.True(halting.transform.position.x < -20f);
        Assert.True(crossing.WaitingOnCrossroad);
        Assert.InRange(crossing.transform.position.x, 40f, 50f);

        for (int frame = 0; frame < 60 && Game.ElapsedTime < 16.1f; frame++) EngineHost.Frame();
        Assert.True(crossing.OnCrossroad);
        EngineHost.RunSeconds(6f);
        Assert.True(crossing.transform.position.x > 70f);
        Assert.False(crossing.OnCrossroad);
    }

    [Fact]
    public void TriggeredTrafficStartsWhenThePlayerTouchesItsTrigger()
    {
        Play("level15");
        TrafficCarBehaviour car = CarOn("East1");
        DriveAndStop(() => Game.IsGameStarted);
        EngineHost.RunSeconds(1f);
        Assert.Equal(10f, car.transform.position.x, 2);

        // The level's trigger of traffic group 0 lies across the road 10 m ahead.
        DriveAndStop(() => Player.position.z > 12f);
        EngineHost.RunSeconds(2f);
        Assert.True(car.transform.position.x > 12f);
    }

    [Fact]
    public void ALevelLoadsItsRoutesAndDisabledLanesAndSavesThem()
    {
        Play("level15");
        TrafficRouteSerializer element = UnityEngine.Object.FindObjectOfType<TrafficRouteSerializer>();
        Assert.Same(element.RouteContainer, TrafficManager.Instance.trafficRoute);
        Assert.True(Lane("Stop").Disabled);
        Assert.False(Lane("Main").Disabled);

        // Saved as the level's data: the routes and the disabled lanes read back the same.
        LevelElementSerializable saved = Serializer.DeserializeXML<LevelElementSerializable>(Serializer.SerializeXML(element.ElementSerializable));
        foreach (List<TrafficRoute> routes in new[] { element.RouteContainer.routes, (List<TrafficRoute>)saved.ElementParameters["route"] })
        {
            Assert.Equal(new[] { "East1", "West", "Far", "North", "East2" }, routes.Select(r => r.GroupsGUIDS.Single()));
            Assert.Equal(new[] { true, false, false, false, false }, routes.Select(r => r.Triggered));
            Assert.Equal(RoadEndAction.Loop, routes[1].RoadEndAction);
            Assert.Equal(new[] { 0, 0, 1, 4, 2 }, routes.Select(r => r.SpawnPoints.Single().PointId));
            Assert.Equal(SpawnType.Optional, routes[2].SpawnPoints[0].SpawnType);
        }
        Assert.Equal(new[] { "Stop" }, (List<string>)saved.ElementParameters["disabled"]);
    }

    [Fact]
    public void PedestriansSpawnOnThePavementAndWalk()
    {
        Play("level15");
        List<PedestrianBehaviour> walkers = PedestrianManager.Instance.ActivePedestrians.ToList();
        Assert.Equal(2, walkers.Count);
        Vector3[] before = walkers.Select(p => p.transform.position).ToArray();

        EngineHost.RunSeconds(2f);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(-7f, walkers[i].transform.position.x, 3);
            Assert.InRange(Vector3.Distance(before[i], walkers[i].transform.position), 1.9f, 3.3f);
        }
    }

    [Fact]
    public void ATapOnTheMapSetsATargetTheArrowsAndTheMapRouteLeadTo()
    {
        Play("level12");
        GPSMapUITmp ui = UnityEngine.Object.FindObjectOfType<GPSMapUITmp>();
        Program.Tap("MapButton");
        Assert.True(ui.map.activeSelf);
        Assert.False(ui.minimap.activeSelf);
        Assert.False(TrafficGPS.Instance.minimapCamera.gameObject.activeSelf);

        // The map shows the world at half scale, z up: (15, 75) on it is (30, 0, 150), on the east lane.
        Tap(15f, 75f);
        EngineHost.Frame();
        TrafficGPS gps = TrafficGPS.Instance;
        Assert.Equal(new[] { Lane("Main"), Lane("Stop"), Lane("East1") }, gps.path);
        Assert.Equal(new[] { 2, 3, 2 }, gps.pathDirections);
        Near(new Vector3(30f, 10001f, 150f), gps.pathPointsPositions.Last());
        Vector3[] strip = ui.map.GetComponent<GPSPath>()._vericles;
        Near(new Vector3(15f, 75f, 0f), (strip[strip.Length - 2] + strip[strip.Length - 1]) / 2f);

        // The arrows light up along the route, 20 m apart, from the player's place on the main road on.
        EngineHost.RunFrames(3);
        Vector3[] lit = gps.GetComponentsInChildren<Renderer>().Where(r => r.enabled).Select(r => r.transform.position).ToArray();
        Assert.Equal(new[] { 0f, 20f, 40f, 60f, 80f, 100f }, lit.Select(p => Mathf.Round(p.z)));
        Assert.All(lit, p => Assert.Equal(0f, p.x, 3));
    }

    [Fact]
    public void ATapOnTheMapWhereNoRoadFromThePlayerLeadsTakesTheRouteAway()
    {
        Play("level12");
        Program.Tap("MapButton");
        Tap(15f, 75f);
        EngineHost.RunFrames(3);
        TrafficGPS gps = TrafficGPS.Instance;
        Assert.NotEmpty(gps.pathPointsPositions);

        // (20, -80) on the map is (40, 0, -160), on the lane far to the south, which no lane from the main road reaches.
        Tap(20f, -80f);
        EngineHost.RunFrames(3);
        Assert.Empty(gps.path);
        Assert.Empty(gps.pathPointsPositions);
        Assert.All(UnityEngine.Object.FindObjectOfType<GPSMapUITmp>().map.GetComponent<GPSPath>()._vericles, v => Assert.Equal(Vector3.zero, v));
        Assert.DoesNotContain(gps.GetComponentsInChildren<Renderer>(), r => r.enabled);
    }

    [Fact]
    public void ATapOnTheMapFarFromAnyRoadLeavesTheRouteAsItWas()
    {
        Play("level12");
        Program.Tap("MapButton");
        Tap(15f, 75f);
        EngineHost.Frame();
        TrafficGPS gps = TrafficGPS.Instance;
        TrafficLineGroup[] route = gps.path.ToArray();

        // (-600, 330) on the map is (-1200, 0, 660), far from every lane; the arrows go on lighting the route ahead.
        Tap(-600f, 330f);
        DriveAndStop(() => Player.position.z > 50f);
        Assert.DoesNotContain("Exception", Log.ToString());
        Assert.Equal(route, gps.path);
        Vector3[] lit = gps.GetComponentsInChildren<Renderer>().Where(r => r.enabled).Select(r => r.transform.position).ToArray();
        Assert.NotEmpty(lit);
        Assert.All(lit, p => Assert.True(p.z > Player.position.z));
    }

    [Fact]
    public void TheMinimapFollowsThePlayerAndShowsTheTrafficCars()
    {
        Play("level20");
        GPSMarker[] icons = UnityEngine.Object.FindObjectOfType<GPSMiniMap>().GetComponentsInChildren<GPSMarker>(true).Where(m => !(m is GPSMarkerPlayer)).ToArray();
        Assert.Equal(6, icons.Length);
        GPSMarker shown = Assert.Single(icons, m => m.gameObject.activeSelf);
        EngineHost.Frame();
        // 20 m behind: 20 * 2 / orthographic size 100 * marker modifier 64 down.
        Assert.Equal(-20f * 2f / 100f * 64f, shown.transform.localPosition.y, 1);
        Assert.Equal(0f, shown.transform.localPosition.x, 1);

        DriveAndStop(() => Player.position.z > 5f);
        Transform cam = TrafficGPS.Instance.minimapCamera.transform;
        Near(new Vector3(Player.position.x, 1050f, Player.position.z), cam.position);
        Assert.Equal(Player.eulerAngles.y, cam.eulerAngles.y, 3);
        Assert.Equal((360f - Player.eulerAngles.y) % 360f, UnityEngine.Object.FindObjectOfType<GPSMarkerPlayer>().transform.eulerAngles.z, 3);
    }

    [Fact]
    public void ACarStopsBehindThePlayerStandingOnItsLane()
    {
        Play("level20");
        TrafficCarBehaviour car = CarOn("Main");
        DriveAndStop(() => Game.IsGameStarted);
        EngineHost.RunSeconds(8f);
        Assert.True(car.CurrentVelocity < 0.1f);
        Assert.InRange(Player.position.z - car.transform.position.z, 6f, 15f);
        Assert.False(car.Crashed);
        Assert.Equal(GameState.Playing, Game.GameState);
    }

    [Theory]
    [InlineData(true, 540f)]
    [InlineData(false, 460f)]
    public void AStopSignRewardsAStopInItsZoneAndPenalisesDrivingThrough(bool stop, float points)
    {
        Play("level12");
        // The stop sign's zone is the last 10 m (z 130-140) of the lane after the main road.
        Program.Pedal(60f, () => Game.Vehicle.Velocity > 8f);
        if (stop)
        {
            Program.Pedal(0f, () => Player.position.z > 129f);
            Program.Pedal(-150f, () => Game.Vehicle.Velocity < 0.01f);
            EngineHost.RunFrames(2);
        }
        Program.Pedal(60f, () => Player.position.z > 145f);
        Assert.Equal(points, ComfortPoints.Instance.currentPoints);
    }

    [Fact]
    public void TheSignsScoreOnlyInTheComfortLevelsAndAreDrivenPastElsewhere()
    {
        Play("level20");
        Program.Pedal(60f, () => Player.position.z > 145f);
        Assert.DoesNotContain("Exception", Log.ToString());
        Assert.Null(GameObject.Find("StopSign"));
    }

    [Fact]
    public void SpeedLimitSignsKeepTheirWidthOnTheirPostsAndTurnToTheDrivingCamera()
    {
        Play("level12");
        Transform sign = Lane("Main").speedLimitSign.transform;
        EngineHost.RunFrames(2);
        Assert.Equal(10f, sign.localScale.x, 3);
        Assert.True(Vector3.Angle(sign.forward, ParkingGame.Cameras.CameraSettingsManager.Instance.CarCamera.transform.forward) < 20f);
    }

    [Fact]
    public void ARewindPutsCarsAndPedestriansBackWhereTheyWereAndTheyGoOnFromThere()
    {
        Play("level12");
        TrafficCarBehaviour car = CarOn("Stop");
        PedestrianBehaviour walker = PedestrianManager.Instance.ActivePedestrians[0];
        DriveAndStop(() => Game.IsGameStarted);
        var seen = new List<(float time, Vector3 car, Vector3 walker)>();
        for (int i = 0; i < 180; i++)
        {
            EngineHost.Frame();
            seen.Add((Game.ElapsedTime, car.transform.position, walker.transform.position));
        }

        // A crash into the barrier behind, continued for a video, opens the rewind; held back to about 1.5 s, both
        // are where they were at the time the rewind shows.
        LevelTests.CrashIntoTheBarrierBehind();
        EngineHost.RunSeconds(1f);
        Program.Tap("CrashVideoAdContinue");
        EngineHost.RunSeconds(1.5f);
        Vector3 back = GameObject.Find("RewindBack").transform.position;
        Program.Hold(back, TouchPhase.Began, () => true);
        Program.Hold(back, TouchPhase.Stationary, () => Game.ElapsedTime <= 1.5f);
        Program.Hold(back, TouchPhase.Ended, () => true);
        var then = seen.OrderBy(s => Mathf.Abs(s.time - Game.ElapsedTime)).First();
        Assert.Equal(then.time, Game.ElapsedTime, 3);
        Near(then.car, car.transform.position);
        Near(then.walker, walker.transform.position);

        Program.Tap("RewindResume");
        EngineHost.RunSeconds(1f);
        Assert.True(car.transform.position.z > then.car.z + 3f);
        Assert.NotEqual(then.walker, walker.transform.position);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
    }
}
