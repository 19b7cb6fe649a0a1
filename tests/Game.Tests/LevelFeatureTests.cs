/*
 * Plays chosen levels through FreshGame's helpers and EngineHost to check their features. These
 * cover the HUD bars and clocks, coins, mines, obstacles, the bus's comfort score, drift points,
 * points of interest, the rewind, following the ghost, parking outlines, story menus, statistics,
 * fireworks and the free drive's streamed docks. Several tests reuse LevelTests' driving and crash
 * helpers and tap named buttons through Program.Tap. Every test ends with Leave in Dispose, so
 * objects' OnDestroy undoes their changes to the game's config before the next test.
 */
using System;
using System.Linq;
using ParkingGame;
using ParkingGame.Cameras;
using ParkingGame.GameConfiguration;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Levels.Mines;
using ParkingGame.Pickups.Coins;
using ParkingGame.Scoring;
using ParkingGame.Statistics;
using ParkingGame.Story;
using ParkingGame.Waypoints;
using UnityEngine;
using Xunit;

/// <summary>The level's other features, each in the program's level that holds it.</summary>
public class LevelFeatureTests : FreshGame, IDisposable
{
    /// <summary>
    /// Listing IDisposable again on the class makes xUnit's interface call land here rather than on
    /// FreshGame.Dispose, which new hides. Leave runs first, while the level is still loaded, and
    /// the base then puts the console back.
    /// </summary>
    public new void Dispose()
    {
        Leave();
        base.Dispose();
    }

    /// <summary>
    /// Finds a scene object by name and returns its component. GameObject.Find returns null for a
    /// name with no object, so the GetComponent call then throws.
    /// </summary>
    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    [Fact]
    public void HudShowsTheTimeLeftTheStarBarsAndTheBrakingMeter()
    {
        Play("level01");

        // Held half way down, the pedal lever brakes at half and the braking meter shows it.
        Program.Pedal(-75f, () => Find<exSprite>("BrakingBar").width >= 251f);
        Assert.Equal(251f, Find<exSprite>("BrakingBar").width, 3);
        // The clock runs only once the game has started. After the stop, the engine runs just long
        // enough for ElapsedTime to reach 5.01 s.
        Program.Pedal(60f, () => Game.IsGameStarted);
        Program.Pedal(-150f, () => Game.Vehicle.Velocity < 0.01f);
        Program.Lift();
        EngineHost.RunSeconds(5.01f - Game.ElapsedTime);

        // With 5.01 s gone the label reads 0:15.9, so it shows time left from 21 s: 21 − 5.01 =
        // 15.99. At 16 s left the progress fill is 0.667 + 0.762 × 0.333 ≈ 0.92, and the steady
        // bar is 0.5 + 0.762 × 0.5 ≈ 0.88.
        Assert.StartsWith("0:15.9", Program.Text("ElapsedTime"));
        // Both bars fall from full to the star at the target time (21 s).
        Assert.Equal(1f - 0.333f + 16f / 21f * 0.333f, Find<Transform>("ProgressFill").localScale.x, 2);
        Assert.Equal(0.5f + 16f / 21f * 0.5f, Find<Transform>("SteadyBar").localScale.x, 2);
        Assert.Equal(1, Find<exSpriteAnimation>("SteadyStar").frame);
        Assert.True(Find<StarsBar>("StarsBar").stars[2].starOn.activeSelf);
        Assert.False(GameObject.Find("ComfortBar"));
        // With the lever lifted the braking meter is back to zero width.
        Assert.Equal(0f, Find<exSprite>("BrakingBar").width);
        Assert.Equal("1", Program.Text("LevelNumber"));
        Assert.Equal("MISSIONS", Program.Text("ModeName"));

        // 4 s before the target the star starts to blink.
        EngineHost.RunSeconds(11.5f);
        Assert.False(Find<GameObjectAnimation>("SteadyStar").IsPlaying);
        EngineHost.RunSeconds(1f);
        Assert.True(Find<GameObjectAnimation>("SteadyStar").IsPlaying);
    }

    /// <summary>
    /// Queried again on each use, so it lists only the coins still in the scene.
    /// </summary>
    static PersistentCoin[] Coins { get { return UnityEngine.Object.FindObjectsOfType<PersistentCoin>(); } }

    [Fact]
    public void CoinsTakenInARunAreBankedIntoTheCurrencyAndStayTakenByTheirGuid()
    {
        Play("level06");
        int currency = IAP.StoreManager.Instance.CurrencyCount;
        Assert.Equal(2, Coins.Length);
        // Of the level's two coins, the one at x over 5 is remembered. Driving to z 8 takes the
        // other one, so only the remembered one is left.
        string left = Coins.Single(coin => coin.transform.position.x > 5f).ElementGUID;

        DriveAndStop(() => Game.Vehicle.transform.position.z > 8f);
        Assert.Equal("1", Program.Text("CollectedCoins"));
        Assert.Equal(left, Coins.Single().ElementGUID);

        // The run's end banks its coins, and a restart counts from 0; the coin stays taken, also when the level is
        // loaded again.
        LevelTests.CrashIntoTheBarrierBehind();
        // Ending the crash menu closes the run, and 4 s later the one coin taken has been added to
        // the currency.
        EngineHost.RunSeconds(1f);
        Program.Tap("CrashVideoAdEnd");
        EngineHost.RunSeconds(4f);
        Assert.Equal(currency + 1, IAP.StoreManager.Instance.CurrencyCount);
        Program.Tap("RestartButton");
        EngineHost.RunFrames(3);
        Assert.Equal("0", Program.Text("CollectedCoins"));
        Assert.Equal(left, Coins.Single().ElementGUID);
        // The game scene is loaded again from scratch, yet the taken coin does not come back.
        UnitySceneManager.LoadUnityScene(UnitySceneManager.GameSceneName);
        EngineHost.RunFrames(5);
        Assert.Equal(left, Coins.Single().ElementGUID);
    }

    [Theory]
    [InlineData(GameDifficulty.Normal, true)]
    [InlineData(GameDifficulty.Baby, false)]
    public void MinesThrowTheVehicleExceptOnBabyDifficulty(GameDifficulty difficulty, bool thrown)
    {
        Play("level09", difficulty: difficulty);
        Rigidbody body = Game.Vehicle.GetComponent<Rigidbody>();

        // The lever stops either when the body moves upward faster than 0.1 or when it passes z 6
        // without doing so. The assertion tells which happened for each difficulty.
        Program.Pedal(60f, () => body.velocity.y > 0.1f || body.position.z > 6f);
        Assert.Equal(thrown, body.velocity.y > 0.1f);
    }

    [Fact]
    public void ObstaclesFallTheWayTheyAreHitAndCostPenaltyTime()
    {
        Play("level08");
        AnimatedObstacle[] cones = { Find<AnimatedObstacle>("ConeA"), Find<AnimatedObstacle>("ConeB") };
        // ConeA stands at (-0.5, 0, 5), in the car's path. The first hit costs 10 s, and each cone
        // falls the way it was struck.
        Assert.Equal(new Vector3(-0.5f, 0f, 5f), cones[0].transform.position);

        Program.Pedal(60f, () => Game.PenaltyTime > 0f);
        Program.Lift();
        Assert.Equal(10f, Game.PenaltyTime);
        Assert.True(cones[0].GetComponent<Animation>().IsPlaying("fallForward"));
        Assert.True(cones[1].GetComponent<Animation>().IsPlaying("fallBackward"));

        // The barrier behind stays where it is: backing into it costs time, it is no crash.
        Program.Tap("GearDownButton");
        // After the gear tap the same push of 60 reaches the barrier behind, adding 5 s for 15 in
        // all.
        Program.Pedal(60f, () => Game.PenaltyTime > 10f);
        Program.Lift();
        Assert.Equal(15f, Game.PenaltyTime);
        Assert.Equal(GameState.Playing, Game.GameState);
    }

    [Fact]
    public void TheBusScoresComfortPointsAtItsStopsAndDoorsAndTheLastStopEndsTheLevel()
    {
        Play("level11");
        Assert.IsType<ComfortScore>(Game.Score);
        // Comfort points start at 500.
        Assert.Equal("500", Program.Text("ComfortPoints"));

        // On time at the bus stop: the camera turns to it and the HUD hides; then the doors open until closed.
        // Rolling into the bus stop: its cut scene hides the levers.
        Program.Pedal(60f, () => Game.Vehicle.Velocity > 3f);
        // The lever stays at 0 until the cut scene removes it. The touches are then cleared
        // directly, since there is no lever left to lift.
        Program.Pedal(0f, () => GameObject.Find("ThrottleLever") == null);
        Input.SetTouches();
        Assert.Equal("On time", Message);
        Assert.Equal(90f, CameraSettingsManager.Instance.CarCamera.yawAngle);
        Assert.Null(GameObject.Find("ThrottleLever"));
        // After 6.5 s the doors button is there. Closing the doors adds 80 points, for 580, and
        // removes the button.
        EngineHost.RunSeconds(6.5f);
        Program.Tap("ChangeDoorButton");
        Assert.Equal("Closed doors", Message);
        Assert.Equal("580", Program.Text("ComfortPoints"));
        Assert.Null(GameObject.Find("ChangeDoorButton"));

        // The last stop ends the level, scored by its points: 620 of 1000 is two stars.
        Program.Pedal(60f, () => WaypointManager.Instance.VisitedAll);
        EngineHost.RunSeconds(8f);
        Assert.Equal(GameState.EndGameScreen, Game.GameState);
        Assert.Equal(620, Game.Score.finalScore);
        Assert.Equal(2, Game.Score.StarCount);
    }

    [Fact]
    public void DriftingScoresPointsIntoTheLevelTotalThatScoresTheLevel()
    {
        Play("level17");
        Assert.IsType<DriftLevelScore>(Game.Score);

        // The car drives straight for 2 s, then with a second value of 150 until 4 s. DriftPoints
        // shows something while DriftTotal is still 0, and the total matches PointsManager only
        // after braking to a stop.
        LevelTests.Drive(100f, 0f, () => Game.ElapsedTime > 2f);
        LevelTests.Drive(100f, 150f, () => Game.ElapsedTime > 4f);
        Assert.NotEqual("", Program.Text("DriftPoints"));
        Assert.Equal("0", Program.Text("DriftTotal"));
        LevelTests.Drive(-150f, 0f, () => Game.Vehicle.Velocity < 0.01f);
        LevelTests.LetGo();
        int total = PointsManager.Instance.GetTotalPoints();
        Assert.True(total > 0);
        Assert.Equal(total.ToString(), Program.Text("DriftTotal"));

        LevelTests.DriveInto(Game.FinishMonitor.transform);
        EngineHost.RunSeconds(3f);
        Assert.Equal(GameResult.Success, Game.GameResult);
        Assert.Equal(total, Game.Score.finalScore);
        // Stars come from the total: 5000 or more gives 3, 2500 or more gives 2, anything less
        // gives 1. For example, 3000 gives 2.
        Assert.Equal(total >= 5000 ? 3 : total >= 2500 ? 2 : 1, Game.Score.StarCount);
    }

    [Fact]
    public void APointOfInterestGivesTimeAndFinishesTheLevelWhenTimeIsUp()
    {
        Play("level16");

        DriveAndStop(() => PointsOfInterestManager.Instance.visitedPoints > 0);
        Assert.Equal("奖励时间: +30 秒.", Message);
        // The 30 s bonus puts the time left at 60–66 s.
        Assert.InRange(Game.TimeLeft, 60f, 66f);

        // Running 1 s past the time left opens the continue menu. Ending it gives Finished, not
        // Failed.
        EngineHost.RunSeconds(Game.TimeLeft + 1f);
        Assert.True(Open("ContinueVideoAdMenu"));
        Program.Tap("ContinueVideoAdEnd");
        EngineHost.RunSeconds(3f);
        Assert.Equal(GameState.EndGameScreen, Game.GameState);
        Assert.Equal(GameResult.Finished, Game.GameResult);
    }

    [Theory]
    [InlineData(GameStateRecorder.StopRewindMethod.Regular)]
    [InlineData(GameStateRecorder.StopRewindMethod.BulletTime)]
    public void TheRewindAfterAContinueTakesTheLevelBackWhileHeldAndResumesItAtOnceOrInBulletTime(GameStateRecorder.StopRewindMethod resume)
    {
        Play("level16");
        DriveAndStop(() => PointsOfInterestManager.Instance.visitedPoints > 0);
        // No rewind button is shown during play. The rewind opens only through the continue after
        // a crash.
        Assert.Null(GameObject.Find("RewindButton"));
        LevelTests.CrashIntoTheBarrierBehind();
        EngineHost.RunSeconds(1f);

        Program.Tap("CrashVideoAdContinue");
        EngineHost.RunSeconds(1.5f);
        Assert.True(Game.IsPaused);
        Assert.Equal(GameStateRecorder.RecorderState.Rewinding, GameStateRecorder.Instance.State);
        Assert.True(Open("TimeRewind"));
        // The icon fades in real time while the level stands paused.
        Assert.Equal(0.3f, Find<exSprite>("RewindIcon").color.a, 2);

        // Held, it scrubs back 2 s a second; held back to the start, the point is not visited any more, its 30 s are
        // taken back and the car is at the start.
        Vector3 back = GameObject.Find("RewindBack").transform.position;
        // held adds up real seconds from unscaledDeltaTime, because the game is paused. Half a
        // second held takes ElapsedTime back about 1 s, matching 2 s a second.
        float before = Game.ElapsedTime, held = 0f;
        Program.Hold(back, TouchPhase.Began, () => true);
        Program.Hold(back, TouchPhase.Stationary, () => (held += Time.unscaledDeltaTime) >= 0.5f);
        Assert.InRange(before - Game.ElapsedTime, 0.9f, 1.1f);
        // The hold goes on until ElapsedTime reaches 0, the start of the recording.
        Program.Hold(back, TouchPhase.Stationary, () => Game.ElapsedTime <= 0f);
        Program.Hold(back, TouchPhase.Ended, () => true);
        Assert.Equal(0, PointsOfInterestManager.Instance.visitedPoints);
        // Back at the start without the bonus, the time left is the level's starting 36 s, checked
        // as 35.9–36.
        Assert.InRange(Game.TimeLeft, 35.9f, 36f);
        Assert.InRange(Game.Vehicle.transform.position.z, -0.5f, 0.5f);
        // The timeline's knob stands at the start of the recording.
        Assert.InRange(GameObject.Find("RewindTimeline").transform.Find("Knob").localPosition.x, -300f, -270f);

        // Either button stops the rewind and resumes recording at once. Regular play runs at time
        // scale 1. Bullet time starts between 0.1 and 0.5 and is back to 1 after 1.1 s.
        Program.Tap(resume == GameStateRecorder.StopRewindMethod.Regular ? "RewindResume" : "RewindBulletTime");
        Assert.False(Game.IsPaused);
        Assert.Equal(GameStateRecorder.RecorderState.Recording, GameStateRecorder.Instance.State);
        Assert.False(Open("TimeRewind"));
        if (resume == GameStateRecorder.StopRewindMethod.BulletTime)
        {
            Assert.InRange(Time.timeScale, 0.1f, 0.5f);
            EngineHost.RunSeconds(1.1f);
        }
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RewindIsOffWhenTheRemoteConfigTurnsItOff()
    {
        // Set before Play so the level reads it when it loads.
        PluginManager.SetRemoteParameter("ENABLE_TIME_REWIND", "false");
        Play("level01");
        LevelTests.CrashIntoTheBarrierBehind();
        EngineHost.RunSeconds(1f);

        // With the rewind off, the continue resumes play straight away: no pause, no rewind menu,
        // and the state is Playing.
        Program.Tap("CrashVideoAdContinue");
        EngineHost.RunSeconds(1.5f);
        Assert.Null(GameObject.Find("RewindButton"));
        Assert.False(Open("TimeRewind"));
        Assert.False(Game.IsPaused);
        Assert.Equal(GameState.Playing, Game.GameState);
    }

    [Fact]
    public void TheLevelTypeTimesTheLevelUpwardsWithAMedalTimeUntilTheLevelIsLeft()
    {
        Play("level18");
        Assert.IsType<LevelScore>(Game.Score);
        Assert.Null(GameObject.Find("ProgressBarSteady"));

        DriveAndStop(() => Game.IsGameStarted);
        EngineHost.RunSeconds(3f);
        // The clock counts up here: the label equals ElapsedTime formatted, 3–5 s after the stop.
        // The medal time is fixed at 0:38.00.
        Assert.Equal(TextUtils.TimeFormater(Game.ElapsedTime), Program.Text("ElapsedTime"));
        Assert.InRange(Game.ElapsedTime, 3f, 5f);
        Assert.Equal("0:38.00", Program.Text("MedalTime"));

        // Leaving destroys the level, whose OnDestroy must put the config's time flow back to
        // Decrease.
        Leave();
        Assert.Equal(TimeFlow.Decrease, GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow);
    }

    [Fact]
    public void FollowingTheGhostShowsTheDistanceBarAndFailsWhenItIsTooFarTooLong()
    {
        // Reached by a skip from the failed drift level, whose scene it keeps; the bar waits behind the GUI camera there.
        Play("level17");
        Transform bar = GameObject.Find("DistanceBar").transform;
        // The bar counts as shown once it is not behind the GUI camera along z.
        Func<bool> shown = () => bar.position.z >= DragObserver.Instance.Cam.transform.position.z;
        LevelTests.CrashIntoTheBarrierBehind();
        Assert.False(shown());
        EngineHost.RunSeconds(1f);
        Program.Tap("CrashVideoAdEnd");
        EngineHost.RunSeconds(3f);
        Program.Tap("SkipMission");
        EngineHost.RunSeconds(1f);
        Program.Tap("UnlockByVideo");
        EngineHost.RunSeconds(3f);
        // After the crash, the end, the skip and the video unlock, the same bar object is still
        // there, so the drift level's scene was kept.
        Assert.Same(bar, GameObject.Find("DistanceBar").transform);
        Transform ghost = GameObject.Find("GhostManager").GetComponent<CyroRex.GhostManager>().ghost;

        // Driving through the start trigger sets the ghost off 20 ahead.
        DriveAndStop(() => ghost.gameObject.activeSelf);
        Assert.True(shown());
        Assert.Equal(FollowIndicator.DistanceBracket.JustRight, FollowIndicator.Instance.distance);
        Assert.Null(GameObject.Find("DistanceTimer"));

        // Three seconds after the ghost sets off, the gap is TooFar and the distance timer runs.
        // Five seconds more of that fails the level.
        EngineHost.RunSeconds(3f);
        Assert.Equal(FollowIndicator.DistanceBracket.TooFar, FollowIndicator.Instance.distance);
        Assert.True(Find<RoundProgress>("DistanceTimer").IsRunning);
        EngineHost.RunSeconds(5f);
        Assert.Equal(GameResult.Failed, Game.GameResult);
    }

    [Fact]
    public void FollowingTheGhostTooCloseTooLongFailsToo()
    {
        Play("level18");
        Transform ghost = GameObject.Find("GhostManager").GetComponent<CyroRex.GhostManager>().ghost;
        Program.Pedal(60f, () => ghost.gameObject.activeSelf);

        // Kept about 8 m behind it (too close is under 12): farther, the pedal pushed up to 8 m/s; nearer, braked to 5.
        Func<float> gap = () => Vector3.Distance(ghost.position, Game.Vehicle.transform.position);
        for (int i = 0; i < 900 && Game.GameState == GameState.Playing; i++)
        {
            // Each round picks the lever from the gap and speed: beyond 8 m it pushes up to 8 m/s,
            // and within it brakes down to 5. There are at most 900 rounds, or fewer if the level
            // ends.
            Program.Pedal(gap() > 8f ? (Game.Vehicle.Velocity < 8f ? 60f : 0f) : (Game.Vehicle.Velocity > 5f ? -150f : 0f), () => true);
        }
        Assert.Equal(FollowIndicator.DistanceBracket.TooClose, FollowIndicator.Instance.distance);
        // Three seconds more at TooClose ends the level as failed.
        EngineHost.RunSeconds(3f);
        Assert.Equal(GameState.EndGameScreen, Game.GameState);
        Assert.Equal(GameResult.Failed, Game.GameResult);
    }

    [Fact]
    public void TheParkingPlaceHasAFrameAnArrowAndAnAreaShownOnceTheCourseIsDone()
    {
        Play("level02");
        VehicleVisualPlacement place = Game.FinishMonitor.GetComponent<VehicleVisualPlacement>();

        Assert.NotNull(place.transform.Find("OutlineFrame"));
        Vector3 arrow = place.pointerArrow.transform.localPosition;
        EngineHost.RunSeconds(1f);
        // The pointer arrow moves on its own: its local position differs after one second.
        Assert.NotEqual(arrow, place.pointerArrow.transform.localPosition);
        // Single checks that exactly one visual other than the frame exists. It stays hidden, like
        // the down arrow, until every waypoint is visited.
        WaypointVisual area = place.GetComponentsInChildren<WaypointVisual>(true).Single(visual => !(visual is FrameVisual));
        Assert.False(area.Enabled);
        Assert.False(place.arrowDown.activeSelf);

        Program.Pedal(60f, () => WaypointManager.Instance.VisitedAll);
        Assert.True(area.Enabled);
        Assert.True(place.arrowDown.activeSelf);
    }

    [Fact]
    public void TheTruckParkingOutlineIsBuiltAroundTheVehicleAndItsAreaShownOnceTheCourseIsDone()
    {
        Play("level21");
        VehiclePlacement outline = UnityEngine.Object.FindObjectOfType<VehiclePlacement>();

        BoxCollider place = outline.GetComponentInChildren<BoxCollider>();
        Assert.Equal("TruckPlacement", place.tag);
        Assert.Equal(new Vector3(2f, 1f, 6f), place.size);
        // The cab's collider is 2 × 1 × 6 at (-4, 0, 41). Its three outline pieces include
        // CabinLeft, 0.5 wide and 6 long.
        Assert.Equal(new Vector3(-4f, 0f, 41f), place.transform.position);
        // The cab's outline is open behind it, where the trailer's outline (its sides and back) goes on.
        Assert.Equal(3, place.GetComponentsInChildren<MeshRenderer>().Length);
        Assert.Equal(3, GameObject.Find("TrailerOutline00").GetComponentsInChildren<MeshRenderer>().Length);
        Assert.Equal(new Vector3(0.5f, 1f, 6f), place.transform.Find("CabinLeft").localScale);
        Vector3 arrow = outline.pointerArrow.transform.localPosition;
        EngineHost.RunSeconds(1f);
        Assert.NotEqual(arrow, outline.pointerArrow.transform.localPosition);

        WaypointVisual area = outline.GetComponentInChildren<WaypointVisual>(true);
        Assert.False(area.Enabled);
        // Reaching the finish shows the area, and 3 s later the level is won.
        LevelTests.DriveInto(Game.FinishMonitor.transform);
        Assert.True(area.Enabled);
        EngineHost.RunSeconds(3f);
        Assert.Equal(GameResult.Success, Game.GameResult);
    }

    [Fact]
    public void TheStartStoryPausesTheLevelLineByLineThenTheMissionDescriptionShowsUntilClosed()
    {
        Play("level03");
        Assert.True(Open("StoryMenu"));
        Assert.True(Game.IsPaused);
        EngineHost.RunSeconds(0.6f);
        // At 0.6 s the first line shows. Each line lasts its words at 3.5 a second, so "Park the
        // car" lasts 3 ÷ 3.5 ≈ 0.86 s.
        Assert.Equal("Park the car", Find<exSpriteFont>("Lines").text);

        // A tap skips to the next line; each line lasts its words at 3.5 a second, at least 0.5 s.
        Program.Tap("SkipLine");
        Assert.Equal("in the yard", Find<exSpriteFont>("Lines").text);
        // The three-word second line lasts about 0.86 s, so after 1 s the right speaker's line is
        // up.
        EngineHost.RunSeconds(1f);
        Assert.Equal("On my way", GameObject.Find("RightSpeaker").GetComponentInChildren<exSpriteFont>().text);
        // Two seconds later the story is over. The mission description is open and the game stays
        // paused until it is closed.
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
        Play("level03");
        EngineHost.RunSeconds(0.5f);
        // SkipStory ends the whole start story at once, leaving only the description to close.
        Program.Tap("SkipStory");
        EngineHost.RunSeconds(1f);
        Program.Tap("CloseDescription");

        if (result == GameResult.Success)
        {
            LevelTests.DriveInto(Game.FinishMonitor.transform);
        }
        else
        {
            LevelTests.CrashIntoTheBarrierBehind();
            EngineHost.RunSeconds(1f);
            Program.Tap("CrashVideoAdEnd");
        }
        // Both outcomes pass through EndGameStory: a success shows the end story, a failure the
        // background menu. Each reaches EndGameScreen 1.5 s after that.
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
        Assert.Equal(result, Game.GameResult);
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

        // Loading again reads back what was saved, so these checks cover the saved file. The run
        // counts are indexed by stars: 2 stars means StarCount2Runs is 1.
        StatisticsManager.Instance.LoadStatistics();
        StatisticsData saved = StatisticsManager.Instance.Stats;
        LevelStatTotals level = saved.LevelsStats.Find(l => l.LevelName == "level01");
        Assert.Equal(1, new[] { level.StarCount0Runs, level.StarCount1Runs, level.StarCount2Runs, level.StarCount3Runs }[stars]);
        Assert.Equal(stars, saved.GetLastScore().StarCount);

        // A failed run of the level counts as a fail and is added to the history.
        Program.Tap("RestartButton");
        EngineHost.RunFrames(3);
        LevelTests.CrashIntoTheBarrierBehind();
        EngineHost.RunSeconds(1f);
        Program.Tap("CrashVideoAdEnd");
        EngineHost.RunSeconds(3f);
        StatisticsManager.Instance.LoadStatistics();
        Assert.Equal(1, StatisticsManager.Instance.Stats.LevelsStats.Find(l => l.LevelName == "level01").FailsCount);
        // The successful run and the failed one make two entries in the history.
        Assert.Equal(2, StatisticsManager.Instance.Stats.LevelHistory.Count);
    }

    [Fact]
    public void FireworksGoOffWhenTheBusDrivesUnderThem()
    {
        Play("level13");
        FireworksTrigger fireworks = UnityEngine.Object.FindObjectOfType<FireworksTrigger>();
        Assert.False(fireworks.fireworksAnim1.isPlaying);

        // Past z 22 the bus is under the fireworks. Both animations play, and the source's clip is
        // the first of the fireworks sounds.
        Program.Pedal(60f, () => Game.Vehicle.transform.position.z > 22f);
        Program.Lift();

        Assert.True(fireworks.fireworksAnim1.isPlaying && fireworks.fireworksAnim2.isPlaying);
        Assert.Same(fireworks.fireworksSounds[0], fireworks.GetComponent<AudioSource>().clip);
        Assert.NotNull(GameObject.Find("ComfortPoints"));
    }

    /// <summary>What an animated object of the scenery hears from its trigger.</summary>
    class Messages : MonoBehaviour
    {
        public string heard = "";
        void AnimationStart() { heard += "start "; }
        void AnimationBack() { heard += "back "; }
    }

    [Fact]
    public void FreeDriveStreamsInTheDocksWhoseTriggersReactToTheVehicleAndEndsAtTheLastPoint()
    {
        Play("level02", mode: GameMode.Sandbox);
        Assert.IsType<SearchScore>(Game.Score);
        // In free drive the mission-only objects are left out, and the parked car of the city part
        // is present.
        Assert.Null(GameObject.Find("StreetBarrier"));
        Assert.Null(GameObject.Find("CitySnapshotCamera"));
        Assert.Null(GameObject.Find("MissionPoints"));
        Assert.Null(GameObject.Find("BusOnly"));
        Assert.NotNull(GameObject.Find("ParkedCar1"));
        Assert.Equal("FREE DRIVE", Program.Text("ModeName"));

        Program.Pedal(60f, () => Game.Vehicle.transform.position.z > 95f);
        // Coasting until the gate exists waits for the docks scene to load additively, after which
        // the city's parked car is gone.
        Program.Pedal(0f, () => GameObject.Find("Gate") != null);
        Assert.Equal("game_docks", LoadLevelAdditiveTrigger.lastLoadedLevel);
        Assert.Null(GameObject.Find("ParkedCar1"));
        Messages gate = GameObject.Find("Gate").AddComponent<Messages>();
        int entered = 0;
        // Counts the vehicle's entries into the gate's trigger.
        Find<TriggerObject>("GateTrigger").TriggerEnter += collider => entered++;

        Program.Pedal(60f, () => Game.Vehicle.transform.position.z > 120f);
        // Past z 120 the crane plays its down animation.
        Assert.True(Find<Animation>("DzwigAnim").IsPlaying("down"));
        Program.Pedal(60f, () => Game.GameState != GameState.Playing);
        Program.Lift();
        // One or more start calls followed by one or more back calls: the gate opened for the
        // vehicle and closed after it.
        Assert.Matches("^(start )+(back )+$", gate.heard);
        Assert.True(entered > 0);
        EngineHost.RunSeconds(3f);
        Assert.Equal(GameResult.Success, Game.GameResult);
        // The free drive is won with a final score of 2.
        Assert.Equal(2, Game.Score.finalScore);
        // Left while it was still lowering, the crane goes up after it and back to idle.
        Assert.True(Find<Animation>("DzwigAnim").IsPlaying("idle"));
    }
}
