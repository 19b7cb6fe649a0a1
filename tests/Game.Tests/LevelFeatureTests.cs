using System;
using ParkingGame;
using ParkingGame.Cameras;
using ParkingGame.GameConfiguration;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.Statistics;
using ParkingGame.Story;
using ParkingGame.Waypoints;
using UnityEngine;
using Xunit;

/// <summary>The level's other features, each in the level that starts it.</summary>
public class LevelFeatureTests : FreshGame, IDisposable
{
    public new void Dispose()
    {
        Leave();
        base.Dispose();
    }

    static GameManager Game { get { return GameManager.Instance; } }

    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static string Message { get { return GameObject.Find("MessageLabel").GetComponent<Label>().Text; } }

    /// <summary>Drives until the condition holds, then brakes to a stop.</summary>
    static void DriveAndStop(Func<bool> until)
    {
        Program.Pedal(60f, until);
        Program.Pedal(-150f, () => Game.Vehicle.Velocity < 0.01f);
        Program.Lift();
    }

    static bool Open(string menu) { return MenuManager.Instance.GetMenu(menu).CurrentMenuState == MenuWindow.MenuState.Open; }

    [Fact]
    public void HudShowsTheTimeLeftTheStarBarsAndTheBrakingMeter()
    {
        Play("level01");
        Find<BrakingMeter>("BrakingMeter").currentValue = 0.5f;

        Game.StartGame();
        EngineHost.RunSeconds(5f);

        Assert.StartsWith("0:15.9", Program.Text("ElapsedTime"));
        // Both bars fall from full to the star at the target time (21 s).
        Assert.Equal(1f - 0.333f + 16f / 21f * 0.333f, Find<Transform>("ProgressFill").localScale.x, 3);
        Assert.Equal(0.5f + 16f / 21f * 0.5f, Find<Transform>("SteadyBar").localScale.x, 3);
        Assert.Equal(1, Find<exSpriteAnimation>("SteadyStar").frame);
        Assert.True(Find<StarsBar>("StarsBar").stars[2].starOn.activeSelf);
        Assert.False(GameObject.Find("ComfortBar"));
        Assert.Equal(251f, Find<exSprite>("BrakingBar").width);

        // 4 s before the target the star starts to blink.
        EngineHost.RunSeconds(11.5f);
        Assert.False(Find<GameObjectAnimation>("SteadyStar").IsPlaying);
        EngineHost.RunSeconds(1f);
        Assert.True(Find<GameObjectAnimation>("SteadyStar").IsPlaying);
    }

    [Fact]
    public void CoinsTakenInARunAreBankedIntoTheCurrencyAndStayTakenByTheirGuid()
    {
        string taken = Guid.NewGuid().ToString(), left = Guid.NewGuid().ToString();
        Play("level01", elements: () => { Scenes.Coin("Taken", taken, new Vector3(0f, 1f, 6f)); Scenes.Coin("Left", left, new Vector3(10f, 1f, 6f)); });
        int currency = IAP.StoreManager.Instance.CurrencyCount;

        Program.Pedal(60f, () => Game.Vehicle.transform.position.z > 8f);
        Program.Lift();
        Assert.Equal("1", Program.Text("CollectedCoins"));
        Assert.Null(GameObject.Find("Taken"));

        // A restart banks the run's coins; the coin stays taken, also when the level is loaded again.
        Game.LoadLevel();
        EngineHost.RunFrames(3);
        Assert.Equal(currency + 1, IAP.StoreManager.Instance.CurrencyCount);
        Assert.Equal("0", Program.Text("CollectedCoins"));
        UnitySceneManager.LoadUnityScene(UnitySceneManager.GameSceneName);
        EngineHost.RunFrames(5);
        Assert.Null(GameObject.Find("Taken"));
        Assert.NotNull(GameObject.Find("Left"));
    }

    [Theory]
    [InlineData(GameDifficulty.Normal, true)]
    [InlineData(GameDifficulty.Baby, false)]
    public void MinesThrowTheVehicleExceptOnBabyDifficulty(GameDifficulty difficulty, bool thrown)
    {
        Play("level01", elements: () => Scenes.Mine(new Vector3(0f, 0f, 7f)), difficulty: difficulty);
        Rigidbody body = Game.Vehicle.GetComponent<Rigidbody>();

        Program.Pedal(60f, () => body.velocity.y > 0.1f || body.position.z > 6f);
        Assert.Equal(thrown, body.velocity.y > 0.1f);
    }

    [Fact]
    public void ObstaclesFallTheWayTheyAreHitAndCostPenaltyTime()
    {
        AnimatedObstacle[] cones = null;
        Play("level01", elements: () => cones = new[] { Scenes.Cone("ConeA", new Vector3(-0.5f, 0f, 5f), Vector3.back), Scenes.Cone("ConeB", new Vector3(0.5f, 0f, 5f), Vector3.forward) });

        Program.Pedal(60f, () => Game.PenaltyTime > 0f);

        Assert.Equal(10f, Game.PenaltyTime);
        Assert.True(cones[0].GetComponent<Animation>().IsPlaying("fallForward"));
        Assert.True(cones[1].GetComponent<Animation>().IsPlaying("fallBackward"));
        Assert.Equal(GameState.Playing, Game.GameState);
    }

    [Fact]
    public void ComfortPointsComeFromSignsBusStopsAndDoorsAndScoreTheLevel()
    {
        Play("level01", () => { Scenes.LevelTypeOverride(ScoringMode.Comfort, TimeFlow.Increase); Scenes.ComfortDriving(); Scenes.StopSign(new Vector3(0f, 0f, 4f)); },
            () => { Scenes.BusStop(0, new Vector3(0f, 0f, 16f)); Scenes.BusStop(1, new Vector3(0f, 0f, 60f)); });
        Assert.IsType<ComfortScore>(Game.Score);

        DriveAndStop(() => Game.Vehicle.transform.position.z > 6f);
        Assert.Equal("Road sign", Message);
        Assert.Equal("540", Program.Text("ComfortPoints"));

        // Rolling into the bus stop on time: the camera turns to it and the HUD hides; then the doors open until closed.
        Program.Pedal(60f, () => Game.Vehicle.transform.position.z > 10f);
        Program.Lift();
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("On time", Message);
        Assert.Equal(90f, CameraSettingsManager.Instance.CarCamera.yawAngle);
        Assert.Null(GameObject.Find("ThrottleLever"));
        EngineHost.RunSeconds(6.5f);
        Program.Tap("ChangeDoorButton");
        Assert.Equal("Closed doors", Message);
        Assert.Null(GameObject.Find("ChangeDoorButton"));

        // The last stop ends the level, scored by its points: 660 of 1000 is two stars.
        Program.Pedal(60f, () => WaypointManager.Instance.VisitedAll);
        EngineHost.RunSeconds(8f);
        Assert.Equal(GameState.EndGameScreen, Game.GameState);
        Assert.Equal(660, Game.Score.finalScore);
        Assert.Equal(2, Game.Score.StarCount);
    }

    /// <summary>Finger 0 holds the pedal lever pushed up, finger 1 the steering lever pushed right, for the seconds.</summary>
    static void DriveTurning(float push, float steer, float seconds)
    {
        Vector2 pedal = DragObserver.Instance.Cam.WorldToScreenPoint(GameObject.Find("ThrottleLever").transform.position);
        Vector2 wheel = DragObserver.Instance.Cam.WorldToScreenPoint(GameObject.Find("SteeringLever").transform.position);
        for (float t = 0f; t < seconds; t += Time.unscaledDeltaTime)
        {
            TouchPhase phase = t == 0f ? TouchPhase.Began : TouchPhase.Moved;
            Input.SetTouches(new Touch { fingerId = 0, position = pedal + Vector2.up * push, phase = phase }, new Touch { fingerId = 1, position = wheel + Vector2.right * steer, phase = phase });
            EngineHost.Frame();
        }
    }

    [Fact]
    public void DriftingScoresPointsIntoTheLevelTotalThatScoresTheLevel()
    {
        Play("level01", () => { Scenes.LevelTypeOverride(ScoringMode.Drift, TimeFlow.Increase); Scenes.DriftPoints(); });
        Assert.IsType<DriftLevelScore>(Game.Score);

        DriveTurning(100f, 0f, 2f);
        DriveTurning(100f, 150f, 2f);
        Assert.NotEqual("", Program.Text("DriftPoints"));
        Assert.Equal("0", Program.Text("DriftTotal"));
        DriveTurning(-150f, 0f, 2f);
        int total = PointsManager.Instance.GetTotalPoints();
        Assert.True(total > 0);
        Assert.Equal(total.ToString(), Program.Text("DriftTotal"));

        Game.PlayEndGameAnimation();
        EngineHost.RunSeconds(3f);
        Assert.Equal(total, Game.Score.finalScore);
        Assert.Equal(total >= 5000 ? 3 : total >= 2500 ? 2 : 1, Game.Score.StarCount);
    }

    [Fact]
    public void APointOfInterestGivesTimeAndFinishesTheLevelWhenTimeIsUp()
    {
        Play("level01", elements: () => Scenes.PointOfInterest(new Vector3(0f, 0f, 6f)));

        DriveAndStop(() => PointsOfInterestManager.Instance.visitedPoints > 0);
        Assert.Equal("奖励时间: +30 秒.", Message);
        Assert.InRange(Game.TimeLeft, 45f, 51f);

        EngineHost.RunSeconds(Game.TimeLeft + 3f);
        Assert.Equal(GameState.EndGameScreen, Game.GameState);
        Assert.Equal(GameResult.Finished, Game.GameResult);
    }

    [Fact]
    public void RewindTakesTheLevelBackByTheButtonsAndResumesItAtOnceOrInBulletTime()
    {
        Play("level01", elements: () => Scenes.PointOfInterest(new Vector3(0f, 0f, 6f)));
        DriveAndStop(() => PointsOfInterestManager.Instance.visitedPoints > 0);

        Program.Tap("RewindButton");
        Assert.True(Game.IsPaused);
        Assert.Equal(GameStateRecorder.RecorderState.Rewinding, GameStateRecorder.Instance.State);
        Assert.True(Open("TimeRewind"));
        Assert.True(Find<GameObjectAnimation>("RewindIcon").IsPlaying);

        // Held back to the start: the point is not visited any more and its 30 s are taken back.
        Vector3 back = GameObject.Find("RewindBack").transform.position;
        Program.Hold(back, TouchPhase.Began, () => true);
        Program.Hold(back, TouchPhase.Stationary, () => Game.ElapsedTime <= 0f);
        Program.Hold(back, TouchPhase.Ended, () => true);
        Assert.Equal(0, PointsOfInterestManager.Instance.visitedPoints);
        Assert.InRange(Game.TimeLeft, 20.9f, 21f);

        Program.Tap("RewindResume");
        Assert.False(Game.IsPaused);
        Assert.Equal(GameStateRecorder.RecorderState.Recording, GameStateRecorder.Instance.State);
        Assert.False(Open("TimeRewind"));

        Program.Tap("RewindButton");
        Program.Tap("RewindBulletTime");
        Assert.InRange(Time.timeScale, 0.1f, 0.5f);
        EngineHost.RunSeconds(1f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RewindIsOffWhenTheRemoteConfigTurnsItOff()
    {
        PluginManager.SetRemoteParameter("ENABLE_TIME_REWIND", "false");
        Play("level01");
        Program.Pedal(60f, () => Game.IsGameStarted);

        Program.Tap("RewindButton");
        Assert.False(Open("TimeRewind"));
    }

    [Fact]
    public void TheLevelTypeTimesTheLevelUpwardsWithAMedalTimeUntilTheLevelIsLeft()
    {
        Play("level01", () => Scenes.LevelTypeOverride(ScoringMode.Time, TimeFlow.Increase));
        Assert.IsType<LevelScore>(Game.Score);
        Assert.Null(GameObject.Find("ProgressBarSteady"));

        Game.StartGame();
        EngineHost.RunSeconds(5f);
        Assert.Equal("0:05.00", Program.Text("ElapsedTime"));
        Assert.Equal("0:21.00", Program.Text("MedalTime"));

        Leave();
        Assert.Equal(TimeFlow.Decrease, GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow);
    }

    [Fact]
    public void FollowingShowsTheDistanceBarAndFailsWhenTheFollowedCarIsTooFarTooLong()
    {
        Play("level01", Scenes.FollowVehicle, () => UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Levels/Waypoint"), new Vector3(0f, 0f, 100f), Quaternion.identity), GameMode.Sandbox);
        Transform followed = GameObject.Find("FollowedCar").transform;
        followed.position = new Vector3(0f, 0f, 22f);

        DriveAndStop(() => Game.IsGameStarted);
        Assert.True(FollowIndicator.Instance.IsEnabled);
        Assert.Equal(FollowIndicator.DistanceBracket.JustRight, FollowIndicator.Instance.distance);
        Assert.Null(GameObject.Find("DistanceTimer"));

        followed.position = new Vector3(0f, 0f, 80f);
        EngineHost.RunSeconds(1f);
        Assert.Equal(FollowIndicator.DistanceBracket.TooFar, FollowIndicator.Instance.distance);
        Assert.True(Find<RoundProgress>("DistanceTimer").IsRunning);
        EngineHost.RunSeconds(4.5f);
        Assert.Equal(GameState.EndGameAnimation, Game.GameState);
        Assert.Equal(GameResult.Failed, Game.GameResult);
    }

    [Fact]
    public void TheParkingOutlineIsBuiltAroundTheVehicleAndItsAreaShownOnceTheCourseIsDone()
    {
        VehiclePlacement outline = null;
        Play("level02", elements: () => outline = Scenes.ParkingOutline(new Vector3(-6f, 0f, 30f), 90f));

        BoxCollider place = outline.GetComponentInChildren<BoxCollider>();
        Assert.Equal("TruckPlacement", place.tag);
        Assert.Equal(new Vector3(2f, 1f, 4f), place.size);
        Assert.Equal(new Vector3(-6f, 0f, 30f), place.transform.position);
        Assert.Equal(4, place.GetComponentsInChildren<MeshRenderer>().Length);
        Assert.Equal(new Vector3(0.5f, 1f, 4f), place.transform.Find("CabinLeft").localScale);
        Vector3 arrow = outline.pointerArrow.transform.localPosition;
        EngineHost.RunSeconds(1f);
        Assert.NotEqual(arrow, outline.pointerArrow.transform.localPosition);

        WaypointVisual area = outline.GetComponentInChildren<WaypointVisual>(true);
        Assert.False(area.Enabled);
        Program.Pedal(60f, () => WaypointManager.Instance.VisitedAll);
        Assert.True(area.Enabled);
    }

    static StoryLevelElement.LineData Says(string speaker, params string[] lines)
    {
        return new StoryLevelElement.LineData { characterName = speaker, lines = lines };
    }

    static void PlayStoryLevel()
    {
        Play("level01", elements: () => Scenes.StoryDialogs(new[] { Says("Boss", "Park the car", "in the yard"), Says("Driver", "On my way") }, new[] { Says("Boss", "Well done") }));
    }

    [Fact]
    public void TheStartStoryPausesTheLevelLineByLineThenTheMissionDescriptionShowsUntilClosed()
    {
        PlayStoryLevel();
        Assert.True(Open("StoryMenu"));
        Assert.True(Game.IsPaused);
        EngineHost.RunSeconds(0.6f);
        Assert.Equal("Park the car", Find<exSpriteFont>("Lines").text);

        // A tap skips to the next line; each line lasts its words at 3.5 a second, at least 0.5 s.
        Program.Tap("SkipLine");
        Assert.Equal("in the yard", Find<exSpriteFont>("Lines").text);
        EngineHost.RunSeconds(1f);
        Assert.Equal("On my way", GameObject.Find("RightSpeaker").GetComponentInChildren<exSpriteFont>().text);
        EngineHost.RunSeconds(2f);
        Assert.False(Open("StoryMenu"));
        Assert.True(Open("MissionDescription"));
        Assert.True(Game.IsPaused);

        Program.Tap("CloseDescription");
        Assert.False(Open("MissionDescription"));
        Assert.False(Game.IsPaused);
    }

    [Theory]
    [InlineData(GameResult.Success)]
    [InlineData(GameResult.Failed)]
    public void TheEndStoryOrTheFailBackgroundComesBeforeTheEndScreen(GameResult result)
    {
        PlayStoryLevel();
        EngineHost.RunSeconds(0.5f);
        Program.Tap("SkipStory");
        EngineHost.RunSeconds(1f);
        Program.Tap("CloseDescription");
        Program.Pedal(60f, () => Game.IsGameStarted);

        Game.PlayEndGameAnimation(result);
        EngineHost.RunSeconds(2.5f);
        Assert.Equal(GameState.EndGameStory, Game.GameState);
        if (result == GameResult.Success)
        {
            Assert.True(Open("StoryMenu"));
            Assert.Equal("Well done", Find<exSpriteFont>("Lines").text);
            Program.Tap("SkipStory");
        }
        else
        {
            Assert.True(Open("BackgroundMenu"));
        }
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(GameState.EndGameScreen, Game.GameState);
    }

    [Fact]
    public void StatisticsCountTheRunsOfEachLevelAreSavedAndHandTheStarTotalToTheStore()
    {
        Play("level01");
        Program.Park(3f, 0.5f);
        EngineHost.RunSeconds(3f);
        int stars = Game.Score.StarCount;
        Assert.Equal(stars, StatisticsManager.Instance.Stats.GameStatTotal.starCount);
        Assert.Equal(stars, IAP.StoreManager.Instance.GetCurencyStarCount());

        StatisticsManager.Instance.LoadStatistics();
        StatisticsData saved = StatisticsManager.Instance.Stats;
        LevelStatTotals level = saved.LevelsStats.Find(l => l.LevelName == "level01");
        Assert.Equal(1, new[] { level.StarCount0Runs, level.StarCount1Runs, level.StarCount2Runs, level.StarCount3Runs }[stars]);
        Assert.Equal(stars, saved.GetLastScore().StarCount);

        // A failed run of the level counts as a fail and is added to the history.
        Game.LoadLevel();
        EngineHost.RunFrames(3);
        Program.Pedal(60f, () => Game.IsGameStarted);
        Game.PlayEndGameAnimation(GameResult.Failed);
        EngineHost.RunSeconds(3f);
        StatisticsManager.Instance.LoadStatistics();
        Assert.Equal(1, StatisticsManager.Instance.Stats.LevelsStats.Find(l => l.LevelName == "level01").FailsCount);
        Assert.Equal(2, StatisticsManager.Instance.Stats.LevelHistory.Count);
    }

    /// <summary>What an animated object of the scenery hears from its trigger.</summary>
    class Messages : MonoBehaviour
    {
        public string heard = "";
        void AnimationStart() { heard += "start "; }
        void AnimationBack() { heard += "back "; }
    }

    [Fact]
    public void SceneryObjectsFollowTheModeAndVehicleAndItsTriggersReactToTheVehicle()
    {
        FireworksTrigger fireworks = null;
        Play("level01", Scenes.SceneryObjects, () => fireworks = Scenes.Fireworks(new Vector3(0f, 1f, 13f)));
        Assert.NotNull(GameObject.Find("HiddenInSandbox"));
        Assert.Null(GameObject.Find("SandboxOnly"));
        Assert.NotNull(GameObject.Find("TruckOnly"));
        Assert.Null(GameObject.Find("NotForTruck"));
        Assert.Equal("1", Program.Text("LevelNumber"));
        Assert.Equal("MISSIONS", Program.Text("ModeName"));

        Messages gate = GameObject.Find("Gate").AddComponent<Messages>();
        int entered = 0;
        Find<TriggerObject>("GateTrigger").TriggerEnter += collider => entered++;
        Program.Pedal(60f, () => Game.Vehicle.transform.position.z > 15f);
        Program.Lift();

        Assert.Matches("^(start )+(back )+$", gate.heard);
        Assert.True(entered > 0);
        Assert.True(Find<Animation>("DzwigAnim").IsPlaying("up"));
        Assert.True(fireworks.fireworksAnim1.isPlaying && fireworks.fireworksAnim2.isPlaying);
        Assert.Same(fireworks.fireworksSounds[0], fireworks.GetComponent<AudioSource>().clip);
        Assert.NotNull(GameObject.Find("Harbour"));
        Assert.Equal("game_harbour", LoadLevelAdditiveTrigger.lastLoadedLevel);
    }
}
