/*
 * Plays levels of the game scene as a player would, through FreshGame's fresh setup, and checks
 * GameManager's state, the score, the finish monitor, the waypoints and the menus that follow. The
 * car is moved with synthetic touches on the on-screen levers. Each helper sets the touches and
 * then advances one engine frame. The first frame of a hold begins the touch and later frames move
 * it, so each lever reads one finger held down rather than a new press every frame. Nearly every
 * test begins with Play, which loads the level again; the reverse-gear test calls it twice.
 * CrashIntoTheBarrierBehind is also called from ServicesTests.
 */
using System;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.Waypoints;
using UnityEngine;
using Xunit;

/// <summary>
/// A level of the game scene, played as a player does: taps, the pedal and steering levers and the gear buttons on
/// the screen (Program's moves).
/// </summary>
public class LevelTests : FreshGame
{
    public LevelTests()
    {
        // FreshGame's constructor runs first and resets the engine, so the scenes are registered
        // again here. StartGame, reached through Play, also calls RegisterAll.
        Scenes.RegisterAll();
    }

    /// <summary>
    /// The levels used here have a PreciseParkingFinish as their finish monitor. Any other monitor
    /// type makes this cast throw InvalidCastException.
    /// </summary>
    static PreciseParkingFinish Finish { get { return (PreciseParkingFinish)Game.FinishMonitor; } }

    static Vector2 OnScreen(string name)
    {
        // Projects the named object's world position to screen pixels through the drag observer's
        // camera, so lever touches land on the lever itself. A missing object makes
        // GameObject.Find return null and this line throw.
        return DragObserver.Instance.Cam.WorldToScreenPoint(GameObject.Find(name).transform.position);
    }

    /// <summary>
    /// Finger 0 on the pedal lever pushed up (throttle) or down (brake), finger 1 on the steering lever pushed right or
    /// left, frame by frame until the condition holds (a minute at most).
    /// </summary>
    internal static void Drive(float push, float steer, Func<bool> until)
    {
        // The first frame begins both touches and every later frame moves them, so the levers see
        // a finger that is held and pushed.
        TouchPhase phase = TouchPhase.Began;
        // 3600 frames is the minute in the summary at 60 frames a second. If the condition never
        // holds, the loop simply ends and the caller goes on from whatever state the car is in.
        for (int i = 0; i < 3600; i++)
        {
            Levers(push, steer, phase);
            phase = TouchPhase.Moved;
            // The condition is tested after the frame, so at least one frame with the levers
            // pushed always runs.
            if (until()) return;
        }
    }

    static void Levers(float push, float steer, TouchPhase phase)
    {
        // Each finger is offset from its lever's screen point by push pixels upward and steer
        // pixels to the right. Negative values push the lever down or to the left.
        Input.SetTouches(new Touch { fingerId = 0, position = OnScreen("ThrottleLever") + Vector2.up * push, phase = phase },
            new Touch { fingerId = 1, position = OnScreen("SteeringLever") + Vector2.right * steer, phase = phase });
        EngineHost.Frame();
    }

    /// <summary>Both levers back to their rest points and both fingers lifted.</summary>
    internal static void LetGo()
    {
        // One frame holds both levers at rest before the Ended frame releases both fingers. The
        // empty SetTouches then leaves no finger down for the frames that follow.
        Levers(0f, 0f, TouchPhase.Moved);
        Levers(0f, 0f, TouchPhase.Ended);
        Input.SetTouches();
    }

    /// <summary>
    /// Steers onto the place's axis and along it at walking pace, braking to a stop at its centre, as a player does
    /// with the two levers.
    /// </summary>
    internal static void DriveInto(Transform place)
    {
        Transform car = Game.Vehicle.transform;
        TouchPhase phase = TouchPhase.Began;
        for (int i = 0; i < 3600; i++)
        {
            // Gives the car's position in the place's local frame. Its z is the distance along the
            // place's axis, which is negative before the centre and 0 at the centre.
            Vector3 onAxis = place.InverseTransformPoint(car.position);
            // Aims at the point 4 units ahead of the car along the axis, capped at the centre. For
            // example, at onAxis.z -10 it aims at z -6, and from z -4 onward the Min keeps the aim
            // at 0. The point is then taken into the car's own frame.
            Vector3 aim = car.InverseTransformPoint(place.TransformPoint(new Vector3(0f, 0f, Mathf.Min(onAxis.z + 4f, 0f))));
            // Turns the heading error into degrees and multiplies it by 8, clamped to the lever's
            // ±150 pixels. A target 10 degrees to the right gives 80 pixels of right steering.
            float steer = Mathf.Clamp(Mathf.Atan2(aim.x, aim.z) * Mathf.Rad2Deg * 8f, -150f, 150f);
            // Before the centre (z below -0.3) the pedal is pushed 40 while the car is slower than
            // 2.5 and left at rest otherwise, which holds a walking pace. From 0.3 short of the
            // centre onward it brakes fully at -150.
            float push = onAxis.z < -0.3f ? (Game.Vehicle.Velocity < 2.5f ? 40f : 0f) : -150f;
            Levers(push, steer, phase);
            phase = TouchPhase.Moved;
            // Ends once the car is inside the 0.3 margin and nearly still. Otherwise the
            // 3600-frame bound ends the loop.
            if (onAxis.z >= -0.3f && Game.Vehicle.Velocity < 0.01f) break;
        }
        // Releases both levers, whichever way the loop ended.
        LetGo();
    }

    /// <summary>
    /// Each row gives the mode, level and difficulty, the vehicle prefab the config spawns, the
    /// score type and the HUD's time text. The Baby and Sandbox rows show no time limit.
    /// </summary>
    [Theory]
    [InlineData(GameMode.Required, "level02", GameDifficulty.Normal, "Vehicle7(Clone)", typeof(ReverseTimeScore), "0:22.00")]
    [InlineData(GameMode.Required, "level06", GameDifficulty.Baby, "Vehicle6(Clone)", typeof(ReverseTimeScore), "NO LIMIT")]
    [InlineData(GameMode.Sandbox, "level01", GameDifficulty.Normal, "Vehicle0(Clone)", typeof(SearchScore), "NO LIMIT")]
    public void LevelLoadsItsElementsAndPlacesTheVehicleOfTheConfig(GameMode mode, string level, GameDifficulty difficulty, string vehicle, Type score, string hudTime)
    {
        Play(level, difficulty, mode);

        Assert.Equal(GameState.WaitingForPlayer, Game.GameState);
        // The Vehicle component sits under the spawned prefab clone. The test checks the clone's
        // name and that it stands at the origin.
        Assert.Equal(vehicle, Game.Vehicle.transform.parent.name);
        Assert.Equal(Vector3.zero, Game.Vehicle.transform.parent.position);
        Assert.IsType(score, Game.Score);
        Assert.Equal(hudTime, Program.Text("ElapsedTime"));
        if (level == "level02")
        {
            // In level02 the place is 4 to the side and 22 ahead. Its first waypoint lies halfway
            // there, at z 11.
            Assert.Equal(new Vector3(4f, 0f, 22f), Finish.transform.position);
            Assert.Equal(new Vector3(0f, 0f, 11f), WaypointManager.Instance.ActiveWaypoint.transform.position);
        }
    }

    [Fact]
    public void ParkingPreciselyInThePlaceEndsTheLevelWithSuccess()
    {
        Play("level01");
        bool finished = false;
        // Subscribed after Play, so only the finish of this run is seen.
        Game.GameFinished += () => finished = true;

        Program.Park(3f, 0.5f);
        EngineHost.RunSeconds(1f);

        Assert.True(Finish.IsInFinishZone);
        Assert.InRange(Finish.ParkingPrecision, 0.8f, 1f);
        Assert.Equal(LayerMask.NameToLayer("GUI"), GameObject.Find("ParkingIndicator").layer);
        Assert.InRange(GameObject.Find("PrecisionBar").transform.localScale.x, 0.8f, 1f);
        // The end animation plays before GameFinished fires. One second in, the state is
        // EndGameAnimation and the handler has not run. After 1.1 more seconds it has run and the
        // result is Success.
        Assert.Equal(GameState.EndGameAnimation, Game.GameState);
        Assert.False(finished);
        EngineHost.RunSeconds(1.1f);
        Assert.True(finished);
        Assert.Equal(GameResult.Success, Game.GameResult);
    }

    [Fact]
    public void APlaceToTheSideIsReachedWithTheSteeringLever()
    {
        Play("level02");
        float steering = 0f;
        CarController controller = Game.Vehicle.GetComponent<CarController>();

        // Throttles at 40 with the steering lever full right until the CarController's steering
        // passes 0.5. The lambda keeps the last value read for the later assert.
        Drive(40f, 150f, () => (steering = controller.steering) > 0.5f);
        // DriveInto then steers onto level02's place, which is 4 to the side, passing the waypoint
        // on the way.
        DriveInto(Finish.transform);
        EngineHost.RunSeconds(3f);

        Assert.True(steering > 0.5f);
        Assert.True(WaypointManager.Instance.VisitedAll);
        Assert.InRange(Game.Vehicle.transform.position.x, 3.5f, 4.5f);
        Assert.Equal(GameResult.Success, Game.GameResult);
        Assert.Equal(GameState.EndGameScreen, Game.GameState);
    }

    [Fact]
    public void APlaceBehindIsReachedInReverseGearWhichTheForwardGearUndoes()
    {
        Play("level05");

        // The brake held at a standstill keeps the car standing; the reverse gear drives it back.
        int frames = 0;
        // Because ++frames runs before the comparison, the condition first holds after the 61st
        // frame. The brake is therefore held for 61 frames from a standstill.
        Program.Pedal(-150f, () => ++frames > 60);
        // The z position must be 0 to one decimal place, so braking alone did not move the car.
        Assert.Equal(0f, Game.Vehicle.transform.position.z, 1);
        Program.Lift();
        // Gear down selects reverse, so Park drives the car back to a place 11 to 13 behind the
        // start.
        Program.Tap("GearDownButton");
        Program.Park(3f, 0.5f);
        EngineHost.RunSeconds(3f);

        Assert.InRange(Game.Vehicle.transform.position.z, -13f, -11f);
        Assert.Equal(GameResult.Success, Game.GameResult);

        // Play reloads level05 from its start. Gear down and then gear up must leave the car in
        // forward gear, so the throttle gives a positive driving direction.
        Play("level05");
        Program.Tap("GearDownButton");
        Program.Tap("GearUpButton");
        Program.Pedal(60f, () => Game.Vehicle.Velocity > 3f);
        Assert.True(Game.Vehicle.DrivingDirection > 0f);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WaypointsAreVisitedInOrderBeforeTheParkingPlaceCounts(bool waypointOnTheWay)
    {
        Play("level04");
        Waypoint waypoint = WaypointManager.Instance.ActiveWaypoint;
        bool visitedAll = false;
        // Records true only when the waypoint visited is the one that was active at the start and
        // it was reported as the last one.
        WaypointManager.Instance.WaypointVisited += (visited, last) => visitedAll = visited == waypoint && last;
        // Moving the waypoint 10 to the right takes it off the path Park drives, so it is never
        // visited.
        if (!waypointOnTheWay) waypoint.transform.position += Vector3.right * 10f;

        Program.Park(3f, 0.5f);
        EngineHost.RunSeconds(3f);

        // The car parks precisely in both rows. Only the unvisited waypoint keeps the level in
        // Playing and shows the course message.
        Assert.True(Finish.ParkingPrecision >= 0.8f);
        Assert.Equal(waypointOnTheWay, visitedAll && waypoint.IsVisited);
        Assert.Equal(waypointOnTheWay ? GameState.EndGameScreen : GameState.Playing, Game.GameState);
        if (!waypointOnTheWay) Assert.Equal("Complete the\ncourse first!", Message);
    }

    [Fact]
    public void StoppingInThePlaceLessPreciselyThanRequiredDoesNotEndTheLevel()
    {
        Play("level01");

        // With 0.05 in place of the 0.5 used by the successful runs, the car stops inside the zone
        // but below the 0.8 precision that those runs reach.
        Program.Park(3f, 0.05f);
        EngineHost.RunSeconds(3f);

        Assert.True(Finish.IsInFinishZone);
        Assert.InRange(Finish.ParkingPrecision, 0.01f, 0.79f);
        Assert.Equal(GameState.Playing, Game.GameState);
        // The 300 wide bar ends left of the required mark.
        Assert.True(GameObject.Find("PrecisionBar").transform.localScale.x * 300f < GameObject.Find("RequiredPrecision").transform.localPosition.x);
    }

    /// <summary>Reverses into the city's barrier 25 behind the start until the crash is being handled or absorbed.</summary>
    internal static void CrashIntoTheBarrierBehind()
    {
        Program.Tap("GearDownButton");
        // Reverses toward the barrier until the game checks for a continue (the crash offer) or
        // crash protection has taken the hit. Both cases end the loop.
        Program.Pedal(60f, () => Game.GameState == GameState.CheckingContinue || CrashHandling.Instance.CrashProtectionActive());
        // Releases the pedal in either case, so later frames do not keep driving.
        Program.Lift();
    }

    [Theory]
    [InlineData(GameDifficulty.Normal, GameState.EndGameScreen, "撞车了！")]
    [InlineData(GameDifficulty.Baby, GameState.Playing, "再试一次！")]
    public void CrashingGoesThroughCrashHandlingWhichOffersAContinueOrLetsItGoOn(GameDifficulty difficulty, GameState state, string message)
    {
        Play("level01", difficulty);

        CrashIntoTheBarrierBehind();
        EngineHost.RunSeconds(1f);
        if (difficulty == GameDifficulty.Normal)
        {
            // On Normal the crash opens the video offer and pauses the game while it waits for an
            // answer.
            Assert.True(Open("CrashVideoAdMenu"));
            Assert.True(Game.IsPaused);
            Assert.Equal(GameState.CheckingContinue, Game.GameState);
            // Declining the continue leads to the end screen on Normal. On Baby, protection
            // absorbs the crash and play goes on with its own message.
            Program.Tap("CrashVideoAdEnd");
        }
        EngineHost.RunSeconds(3f);

        Assert.Equal(state, Game.GameState);
        Assert.Equal(message, Message);
        // Crash protection stays active only on Baby, where it absorbed the crash.
        Assert.Equal(difficulty == GameDifficulty.Baby, CrashHandling.Instance.CrashProtectionActive());
    }

    [Fact]
    public void AVideoWatchedAfterACrashContinuesTheLevelRewoundWithTheCarBeforeTheCrash()
    {
        Play("level01");
        CrashIntoTheBarrierBehind();
        EngineHost.RunSeconds(1f);
        // Reversing makes z negative, so the crash point has the smallest z the car reached.
        float crashedAt = Game.Vehicle.transform.position.z;

        Program.Tap("CrashVideoAdContinue");
        EngineHost.RunSeconds(1.5f);
        Assert.False(Open("CrashVideoAdMenu"));
        Assert.Equal(GameStateRecorder.RecorderState.Rewinding, GameStateRecorder.Instance.State);
        Assert.True(Open("TimeRewind"));

        Vector3 back = GameObject.Find("RewindBack").transform.position;
        // Begin, hold stationary until the clock has rewound to 0.5 seconds, then end. This is a
        // press-and-hold on the rewind-back button.
        Program.Hold(back, TouchPhase.Began, () => true);
        Program.Hold(back, TouchPhase.Stationary, () => Game.ElapsedTime <= 0.5f);
        Program.Hold(back, TouchPhase.Ended, () => true);
        // The rewound car must stand at least 15 ahead of the crash point, and no further than the
        // start at z 0.
        Assert.InRange(Game.Vehicle.transform.position.z, crashedAt + 15f, 0f);

        Program.Tap("RewindResume");
        EngineHost.RunSeconds(1f);
        Assert.False(Game.IsPaused);
        Assert.Equal(GameState.Playing, Game.GameState);
        // After resuming from the rewind, crash protection is active.
        Assert.True(CrashHandling.Instance.CrashProtectionActive());
    }

    /// <summary>The offer is answered by its buttons, or declined by the back key (null).</summary>
    [Theory]
    [InlineData("ContinueVideoAdContinue")]
    [InlineData("ContinueVideoAdEnd")]
    [InlineData(null)]
    public void RunningOutOfTimeOffersAContinueOrFailsTheLevel(string answer)
    {
        Play("level01");
        // Throttles until the game has started, then brakes to a stop, so the car stands still
        // while the 21-second limit runs out.
        Program.Pedal(60f, () => Game.IsGameStarted);
        Program.Pedal(-150f, () => Game.Vehicle.Velocity < 0.01f);
        Program.Lift();

        // At 20 seconds the level is still Playing. By 23 seconds the clock reads zero and the
        // continue offer is open.
        EngineHost.RunSeconds(20f);
        Assert.Equal(GameState.Playing, Game.GameState);
        EngineHost.RunSeconds(3f);
        Assert.Equal("0:00.00", Program.Text("ElapsedTime"));
        Assert.True(Open("ContinueVideoAdMenu"));
        Assert.Equal(GameState.CheckingContinue, Game.GameState);

        // The null row declines with the back key instead of a button.
        if (answer == null) Press(KeyCode.Escape);
        else Program.Tap(answer);
        EngineHost.RunSeconds(3f);

        Assert.False(Open("ContinueVideoAdMenu"));
        bool watched = answer == "ContinueVideoAdContinue";
        // Only the watched video returns the level to Playing. Both declines end on the end screen
        // with a Failed result.
        Assert.Equal(watched ? GameState.Playing : GameState.EndGameScreen, Game.GameState);
        if (watched) return;
        Assert.Equal(GameResult.Failed, Game.GameResult);
        // The declined offer is out of the menu history: the end screen's back key goes to the menu.
        Press(KeyCode.Escape);
        EngineHost.RunSeconds(1f);
        Assert.Equal("menu", Application.loadedLevelName);
    }

    [Fact]
    public void ScoreAndStarsComeFromTheTimeAreSavedAndUnlockTheNextLevel()
    {
        // Kids have twice the target time to park: slower than the target, the run earns two stars.
        Play("level07", GameDifficulty.Kids);
        // The coin count before the run, so the reward can be checked as a difference.
        int coins = IAP.StoreManager.Instance.CurrencyCount;

        Program.Park(0.8f, 0.75f);
        EngineHost.RunSeconds(3f);

        Assert.Equal(GameResult.Success, Game.GameResult);
        // The scored time must lie between 27 and 40.5 seconds, the range that earns two stars
        // here.
        Assert.InRange(Game.Score.ScoredTime, 27f, 40.5f);
        Assert.Equal(2, Game.Score.StarCount);
        // The final score is 5000 scaled by 27 over the scored time. For example, 30 seconds gives
        // round(4500) = 4500.
        Assert.Equal(Mathf.RoundToInt(5000 * 27f / Game.Score.ScoredTime), Game.Score.finalScore);
        // The run pays 800 coins, half of 1600.
        Assert.Equal(coins + 1600 / 2, IAP.StoreManager.Instance.CurrencyCount);
        // The cache is cleared so LoadModeScores reads the saved scores rather than what is kept
        // in memory.
        LevelScoreDataManager.Instance.ClearScoresCache();
        var saved = LevelScoreDataManager.Instance.LoadModeScores(GameMode.Required, GameDifficulty.Kids, VehicleType.Vehicle6);
        // The saved list is zero-based, so index 6 is level07. Index 7, the next level, is now
        // unlocked, and index 8 stays locked.
        Assert.Equal(Game.Score.finalScore, saved[6].ScoreBest);
        Assert.Equal(2, saved[6].StarCount);
        Assert.Equal(LevelState.Unlocked, saved[7].LevelState);
        Assert.Equal(LevelState.Locked, saved[8].LevelState);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void EndScreenShowsTheResultTimesAndStars(bool success)
    {
        // The world rank is set before the run. The failure row checks that it then reads N/A.
        PluginManager.WorldRank = "42";
        Play("level01");

        if (success)
        {
            Program.Park(3f, 0.5f);
        }
        else
        {
            CrashIntoTheBarrierBehind();
            EngineHost.RunSeconds(1f);
            // Declines the crash offer, so the level ends as a failure.
            Program.Tap("CrashVideoAdEnd");
        }
        EngineHost.RunSeconds(6f);

        EndScreen end = EndScreen.Instance;
        Assert.Equal("EndGameMenu", MenuManager.Instance.CurrentMenu.name);
        Assert.True(Game.IsPaused);
        Assert.Equal("MISSION 1", end.levelName.text);
        Assert.Equal("0:21.00", end.targetTime.text);
        Assert.Equal(success, end.elementsSuccess.activeSelf);
        Assert.Equal(!success, end.failSign.gameObject.activeSelf);
        // Counts the active star objects: three for this success and none for the failure.
        Assert.Equal(success ? 3 : 0, Array.FindAll(new[] { end.stars.star1, end.stars.star2, end.stars.star3 }, star => star.activeSelf).Length);
        // Only a success asks the leaderboards for the player's rank.
        Assert.Equal(success ? "42" : "N/A", end.worldRank.text);
        if (success)
        {
            Assert.Equal(TextUtils.TimeFormater(Game.Score.ScoredTime), end.timeFont.text);
            Assert.Equal(TextUtils.IntFormater(Game.Score.finalScore), end.timeScoreFont.text);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PauseMenuPausesTheLevelAndItsResumeButtonResumesItAfterACountdown(bool appToBackground)
    {
        Play("level01");
        // Drives until more than a second has elapsed, so the clock is running when the game
        // pauses.
        Program.Pedal(60f, () => Game.ElapsedTime > 1f);
        Program.Lift();

        // The back key opens the pause menu; PauseManager opens it when the app goes to the background.
        if (appToBackground) EngineHost.ApplicationPause(true);
        else Press(KeyCode.Escape);
        // Read just after the pause is triggered. Two seconds later the time is unchanged, which
        // shows the clock stopped.
        float elapsed = Game.ElapsedTime;
        EngineHost.RunSeconds(2f);
        Assert.True(Open("PauseMenu"));
        Assert.True(Game.IsPaused);
        Assert.Equal(elapsed, Game.ElapsedTime);
        // The app comes back before the resume tap, so the tap reaches the open pause menu.
        if (appToBackground) EngineHost.ApplicationPause(false);

        Program.Tap("ResumeButton");
        EngineHost.RunSeconds(1f);
        // Resume starts a countdown. One second in the game is still paused, and after two seconds
        // it runs and the clock moves again.
        Assert.True(MessageManager.Instance.CountDownRunning);
        Assert.True(Game.IsPaused);
        EngineHost.RunSeconds(1f);
        Assert.False(Game.IsPaused);
        Assert.True(Game.ElapsedTime > elapsed);
    }

    [Fact]
    public void ThePauseMenuLeadsBackToTheMainMenu()
    {
        // The remote config shows this player the menus instead of skipping into the first level.
        PluginManager.SetRemoteParameter("FIRST_START_MENUS_SKIP", "false");
        Play("level01");
        Program.Pedal(60f, () => Game.ElapsedTime > 1f);
        Program.Lift();
        // Closed, the pause menu takes no touch: a tap where its menu button stands leaves the level going on.
        Vector3 menuButton = GameObject.Find("MenuButton").transform.localPosition;
        // Tap takes offsets from the screen centre, so this lands where the button's local
        // position puts it while the menu is closed.
        Tap(menuButton.x, menuButton.y);
        EngineHost.RunFrames(10);
        Assert.Equal(GameState.Playing, Game.GameState);
        // The back key opens the pause menu, and its menu button leaves the level.
        Press(KeyCode.Escape);

        Program.Tap("MenuButton");
        EngineHost.RunFrames(10);

        Assert.Equal(UnitySceneManager.MenuSceneName, Application.loadedLevelName);
        // After the menu scene loads, GameManager.Instance is null and the time scale is back to 1
        // after the pause.
        Assert.Null(GameManager.Instance);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RestartButtonPutsTheLevelBackToItsStart()
    {
        Play("level01");
        Program.Park(3f, 0.5f);
        // Four seconds after parking the end screen is up, so its restart button can be tapped.
        EngineHost.RunSeconds(4f);

        Program.Tap("RestartButton");
        EngineHost.RunFrames(3);

        // Log holds all console output, so no exception text may appear during the restart.
        Assert.DoesNotContain("Exception", Log.ToString());
        Assert.Equal(GameState.WaitingForPlayer, Game.GameState);
        Assert.False(Game.IsPaused);
        Assert.Null(MenuManager.Instance.CurrentMenu);
        // The car is back at z 0 and the clock at 0:21.00, and a second park succeeds as the first
        // did.
        Assert.Equal(0f, Game.Vehicle.transform.position.z);
        Assert.Equal("0:21.00", Program.Text("ElapsedTime"));
        Program.Park(3f, 0.5f);
        EngineHost.RunSeconds(3f);
        Assert.Equal(GameResult.Success, Game.GameResult);
    }
}
