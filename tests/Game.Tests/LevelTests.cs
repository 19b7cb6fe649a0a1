using System;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.Waypoints;
using UnityEngine;
using Xunit;

/// <summary>
/// A level of the game scene, played as a player does: taps and the pedal lever on the screen (Program's moves).
/// </summary>
public class LevelTests : FreshGame
{
    public LevelTests()
    {
        Scenes.RegisterAll();
    }

    static GameManager Game { get { return GameManager.Instance; } }

    static PreciseParkingFinish Finish { get { return (PreciseParkingFinish)Game.FinishMonitor; } }

    static string Message { get { return GameObject.Find("MessageLabel").GetComponent<Label>().Text; } }

    /// <summary>Loads the level's scenery and the game scene, as a mission button does.</summary>
    static void Play(string level, GameDifficulty difficulty = GameDifficulty.Normal, GameMode mode = GameMode.Required)
    {
        Settings.LevelSettings settings = Settings.GameSettings.Instance.levelSettings;
        settings.GameMode = mode;
        settings.GameDifficulty = difficulty;
        settings.LevelName = level;
        EngineHost.Start("empty");
        UnitySceneManager.LoadUnityScene(UnitySceneManager.GameSceneName);
        EngineHost.RunFrames(5);
    }

    [Theory]
    [InlineData(GameMode.Required, "level02", GameDifficulty.Normal, "Vehicle7(Clone)", typeof(ReverseTimeScore), "0:22.00")]
    [InlineData(GameMode.Required, "level06", GameDifficulty.Baby, "Vehicle6(Clone)", typeof(ReverseTimeScore), "NO LIMIT")]
    [InlineData(GameMode.Sandbox, "level01", GameDifficulty.Normal, "Vehicle0(Clone)", typeof(SearchScore), "NO LIMIT")]
    public void LevelLoadsItsElementsAndPlacesTheVehicleOfTheConfig(GameMode mode, string level, GameDifficulty difficulty, string vehicle, Type score, string hudTime)
    {
        Play(level, difficulty, mode);

        Assert.Equal(GameState.WaitingForPlayer, Game.GameState);
        Assert.Equal(vehicle, Game.Vehicle.transform.parent.name);
        Assert.Equal(Vector3.zero, Game.Vehicle.transform.parent.position);
        Assert.IsType(score, Game.Score);
        Assert.Equal(hudTime, Program.Text("ElapsedTime"));
        if (level == "level02")
        {
            Assert.Equal(new Vector3(4f, 0f, 22f), Finish.transform.position);
            Assert.Equal(new Vector3(0f, 0f, 11f), WaypointManager.Instance.ActiveWaypoint.transform.position);
        }
    }

    [Fact]
    public void ParkingPreciselyInThePlaceEndsTheLevelWithSuccess()
    {
        Play("level01");
        bool finished = false;
        Game.GameFinished += () => finished = true;

        Program.Park(3f, 0.5f);
        EngineHost.RunSeconds(1f);

        Assert.True(Finish.IsInFinishZone);
        Assert.InRange(Finish.ParkingPrecision, 0.8f, 1f);
        Assert.Equal(LayerMask.NameToLayer("GUI"), GameObject.Find("ParkingIndicator").layer);
        Assert.InRange(GameObject.Find("PrecisionBar").transform.localScale.x, 0.8f, 1f);
        Assert.Equal(GameState.EndGameAnimation, Game.GameState);
        Assert.False(finished);
        EngineHost.RunSeconds(1.1f);
        Assert.True(finished);
        Assert.Equal(GameResult.Success, Game.GameResult);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WaypointsAreVisitedInOrderBeforeTheParkingPlaceCounts(bool waypointOnTheWay)
    {
        Play("level04");
        Waypoint waypoint = WaypointManager.Instance.ActiveWaypoint;
        bool visitedAll = false;
        WaypointManager.Instance.WaypointVisited += (visited, last) => visitedAll = visited == waypoint && last;
        if (!waypointOnTheWay) waypoint.transform.position += Vector3.right * 10f;

        Program.Park(3f, 0.5f);
        EngineHost.RunSeconds(3f);

        Assert.True(Finish.ParkingPrecision >= 0.8f);
        Assert.Equal(waypointOnTheWay, visitedAll && waypoint.IsVisited);
        Assert.Equal(waypointOnTheWay ? GameState.EndGameScreen : GameState.Playing, Game.GameState);
        if (!waypointOnTheWay) Assert.Equal("Complete the\ncourse first!", Message);
    }

    [Fact]
    public void StoppingInThePlaceLessPreciselyThanRequiredDoesNotEndTheLevel()
    {
        Play("level01");

        Program.Park(3f, 0.05f);
        EngineHost.RunSeconds(3f);

        Assert.True(Finish.IsInFinishZone);
        Assert.InRange(Finish.ParkingPrecision, 0.01f, 0.79f);
        Assert.Equal(GameState.Playing, Game.GameState);
        // The 300 wide bar ends left of the required mark.
        Assert.True(GameObject.Find("PrecisionBar").transform.localScale.x * 300f < GameObject.Find("RequiredPrecision").transform.localPosition.x);
    }

    /// <summary>Drives into a wall put up ahead of the car until the game shows a message.</summary>
    static void CrashIntoWall()
    {
        BoxCollider wall = Scenes.Add<BoxCollider>("Wall");
        wall.transform.position = new Vector3(0f, 1f, 8f);
        wall.size = new Vector3(10f, 2f, 1f);
        Program.Pedal(60f, () => Message.Length > 0);
        Program.Lift();
    }

    [Theory]
    [InlineData(GameDifficulty.Normal, GameState.EndGameScreen, "撞车了！")]
    [InlineData(GameDifficulty.Baby, GameState.Playing, "再试一次！")]
    public void CrashingGoesThroughCrashHandlingWhichEndsTheLevelOrLetsItGoOn(GameDifficulty difficulty, GameState state, string message)
    {
        Play("level01", difficulty);

        CrashIntoWall();
        EngineHost.RunSeconds(3f);

        Assert.Equal(state, Game.GameState);
        Assert.Equal(message, Message);
        Assert.Equal(difficulty == GameDifficulty.Baby, CrashHandling.Instance.CrashProtectionActive());
    }

    [Fact]
    public void RunningOutOfTimeFailsTheLevel()
    {
        Play("level01");
        Program.Pedal(60f, () => Game.IsGameStarted);
        Program.Pedal(-150f, () => Game.Vehicle.Velocity < 0.01f);
        Program.Lift();

        EngineHost.RunSeconds(20f);
        Assert.Equal(GameState.Playing, Game.GameState);
        EngineHost.RunSeconds(3f);

        Assert.Equal("超时了！", Message);
        Assert.Equal("0:00.00", Program.Text("ElapsedTime"));
        Assert.Equal(GameState.EndGameScreen, Game.GameState);
        Assert.Equal(GameResult.Failed, Game.GameResult);
    }

    [Fact]
    public void ScoreAndStarsComeFromTheTimeAreSavedAndUnlockTheNextLevel()
    {
        // Kids have twice the target time to park: slower than the target, the run earns two stars.
        Play("level07", GameDifficulty.Kids);
        int coins = IAP.StoreManager.Instance.CurrencyCount;

        Program.Park(0.8f, 0.75f);
        EngineHost.RunSeconds(3f);

        Assert.Equal(GameResult.Success, Game.GameResult);
        Assert.InRange(Game.Score.ScoredTime, 27f, 40.5f);
        Assert.Equal(2, Game.Score.StarCount);
        Assert.Equal(Mathf.RoundToInt(5000 * 27f / Game.Score.ScoredTime), Game.Score.finalScore);
        Assert.Equal(coins + 1600 / 2, IAP.StoreManager.Instance.CurrencyCount);
        LevelScoreDataManager.Instance.ClearScoresCache();
        var saved = LevelScoreDataManager.Instance.LoadModeScores(GameMode.Required, GameDifficulty.Kids, VehicleType.Vehicle6);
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
        Play("level01");

        if (success) Program.Park(3f, 0.5f);
        else CrashIntoWall();
        EngineHost.RunSeconds(6f);

        EndScreen end = EndScreen.Instance;
        Assert.Equal("EndGameMenu", MenuManager.Instance.CurrentMenu.name);
        Assert.True(Game.IsPaused);
        Assert.Equal("MISSION 1", end.levelName.text);
        Assert.Equal("0:21.00", end.targetTime.text);
        Assert.Equal(success, end.elementsSuccess.activeSelf);
        Assert.Equal(!success, end.failSign.gameObject.activeSelf);
        Assert.Equal(success ? 3 : 0, Array.FindAll(new[] { end.stars.star1, end.stars.star2, end.stars.star3 }, star => star.activeSelf).Length);
        if (success)
        {
            Assert.Equal(TextUtils.TimeFormater(Game.Score.ScoredTime), end.timeFont.text);
            Assert.Equal(TextUtils.IntFormater(Game.Score.finalScore), end.timeScoreFont.text);
        }
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void PauseMenuPausesTheLevelAndItsResumeButtonResumesItAfterACountdown(bool gameplayPausingMenu, bool appToBackground)
    {
        Play("level01");
        if (gameplayPausingMenu)
        {
            UnityEngine.Object.Destroy(GameObject.Find("PauseManager"));
            GameObject.Find("PauseMenu").AddComponent<GameplayPausingMenu>();
        }
        Program.Pedal(60f, () => Game.ElapsedTime > 1f);
        Program.Lift();

        // The back key opens the pause menu; PauseManager opens it when the app goes to the background.
        if (appToBackground) EngineHost.ApplicationPause(true);
        else MenuManager.Instance.OpenMenu("PauseMenu");
        float elapsed = Game.ElapsedTime;
        EngineHost.RunSeconds(2f);
        Assert.True(Game.IsPaused);
        Assert.Equal(elapsed, Game.ElapsedTime);
        if (appToBackground) EngineHost.ApplicationPause(false);

        Program.Tap("ResumeButton");
        EngineHost.RunSeconds(1f);
        Assert.True(MessageManager.Instance.CountDownRunning);
        Assert.True(Game.IsPaused);
        EngineHost.RunSeconds(1f);
        Assert.False(Game.IsPaused);
        Assert.True(Game.ElapsedTime > elapsed);
    }

    [Fact]
    public void RestartButtonPutsTheLevelBackToItsStart()
    {
        Play("level01");
        Program.Park(3f, 0.5f);
        EngineHost.RunSeconds(4f);

        Program.Tap("RestartButton");
        EngineHost.RunFrames(3);

        Assert.Equal(GameState.WaitingForPlayer, Game.GameState);
        Assert.False(Game.IsPaused);
        Assert.Null(MenuManager.Instance.CurrentMenu);
        Assert.Equal(0f, Game.Vehicle.transform.position.z);
        Assert.Equal("0:21.00", Program.Text("ElapsedTime"));
        Program.Park(3f, 0.5f);
        EngineHost.RunSeconds(3f);
        Assert.Equal(GameResult.Success, Game.GameResult);
    }
}
