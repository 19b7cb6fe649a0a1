using System;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using UnityEngine;
using Xunit;

/// <summary>The menu's mission list, its counters and rewards; and going on to another mission from a level's end.</summary>
public class MissionListTests : FreshGame, IDisposable
{
    public MissionListTests()
    {
        // The truck's first mission was played to two stars.
        List<LevelScoreData> scores = LevelScoreDataManager.Instance.LoadModeScores(GameMode.Required, GameDifficulty.Normal, VehicleType.Vehicle7);
        scores[0].StarCount = 2;
        scores[0].ScoreBest = 3000;
        scores[0].TimeBest = 15.5f;
        LevelScoreDataManager.Instance.SaveModeScores(scores, GameMode.Required, GameDifficulty.Normal, VehicleType.Vehicle7);
    }

    public new void Dispose()
    {
        Leave();
        base.Dispose();
    }

    static GameManager Game { get { return GameManager.Instance; } }

    static bool Open(string menu) { return MenuManager.Instance.GetMenu(menu).CurrentMenuState == MenuWindow.MenuState.Open; }

    static string Label(Transform button, string name) { return button.Find(name).GetComponent<exSpriteFont>().text; }

    [Fact]
    public void TheMissionListShowsEachMissionsResultsAndLockAndATapStartsTheMission()
    {
        Menu();
        Program.Tap("PlayButton");
        Assert.True(Open("Levels"));

        MissionButton first = GameObject.Find("level01").GetComponent<MissionButton>();
        Assert.Equal(LevelState.Unlocked, first.State);
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(first.stars, star => star.activeSelf));
        Assert.Equal(new[] { "1", "3,000", "0:15.50", "500", "100.00" }, Array.ConvertAll(new[] { "Number", "Score", "Time", "Reward", "Distance" }, name => Label(first.transform, name)));
        Assert.StartsWith("Drive to the marked spot", Label(first.transform, "Description"));
        MissionButton sixth = GameObject.Find("level06").GetComponent<MissionButton>();
        Assert.Equal(LevelState.Locked, sixth.State);
        Assert.All(sixth.stars, star => Assert.False(star.activeSelf));

        string hint = null;
        MenuManager.Instance.MenuOpened += menu => hint = hint ?? (menu.name == "Loading" ? Program.Text("Hint") : null);
        Program.Tap("level01");
        EngineHost.RunFrames(5);
        Assert.Contains(hint, Resources.Load<TextAsset>("Hints/defaultHints").text);
        Assert.Equal("game_city", Application.loadedLevelName);
        Assert.Equal(0, Game.LevelIndex);
        Assert.Equal(GameState.WaitingForPlayer, Game.GameState);
    }

    [Fact]
    public void TheFreeDriveButtonLoadsTheGameInTheSelectedMode()
    {
        Menu();
        Settings.GameSettings.Instance.levelSettings.GameMode = GameMode.Sandbox;

        Program.Tap("FreeDriveButton");
        EngineHost.RunFrames(5);
        Assert.Equal("game_city", Application.loadedLevelName);
        Assert.IsType<SearchScore>(Game.Score);
    }

    [Fact]
    public void CountersShowTheMissionsCompletedAndTheStarsEarnedOnEachDifficulty()
    {
        PluginManager.SetRemoteParameter("VIDEO_AD_CURRENCY_REWARD", "50");
        Menu();

        Assert.Equal("1/50", Program.Text("ModeMissions"));
        Assert.NotNull(GameObject.Find("Vehicle7"));
        Assert.Null(GameObject.Find("Vehicle6"));
        Assert.Equal("1/50", Program.Text("AllMissions"));
        Assert.Equal("1/5", Program.Text("TruckMissions"));
        Assert.Equal("NORMAL", Program.Text("Difficulty"));
        Assert.Equal("2/150", Program.Text("StarCount"));
        Assert.Equal("50", Program.Text("FreeCoinsCount"));
    }

    /// <summary>Drives off and ends the run with the result, as a finish or a crash does, and waits for the end screen.</summary>
    static void EndRun(GameResult result)
    {
        Program.Pedal(60f, () => Game.IsGameStarted);
        Program.Lift();
        Game.PlayEndGameAnimation(result);
        EngineHost.RunSeconds(3f);
    }

    [Fact]
    public void NewStarsPayAQuarterOfTheMissionsRewardEachAndTheThirdAnotherQuarter()
    {
        // level02 (reward 1100) with no stars yet: a quick finish earns all three, and the full reward.
        Play("level02");
        int coins = IAP.StoreManager.Instance.CurrencyCount;
        EndRun(GameResult.Success);
        Assert.Equal(3, Game.Score.StarCount);
        Assert.Equal(coins + 1100, IAP.StoreManager.Instance.CurrencyCount);

        Game.LoadLevel();
        EngineHost.RunFrames(3);
        EndRun(GameResult.Success);
        Assert.Equal(coins + 1100, IAP.StoreManager.Instance.CurrencyCount);
    }

    [Fact]
    public void AtTheEndTheNextMissionButtonsFollowItsLockAndAVideoUnlocksAndStartsALockedOne()
    {
        Play("level05");
        EndRun(GameResult.Failed);
        Assert.Null(GameObject.Find("NextMission"));
        Assert.Null(GameObject.Find("NewCarMission"));

        UnlockLevel.Instance.OpenMenu(6, true);
        Assert.Equal("UNLOCK MISSION 6 FOR", Program.Text("UnlockTitle"));
        Program.Tap("UnlockByVideo");
        EngineHost.RunSeconds(5f);
        Assert.Equal(5, Game.LevelIndex);
        Assert.Equal(GameState.WaitingForPlayer, Game.GameState);

        // Won, the next mission is open: both buttons show; the new car's button starts that car's first mission.
        EndRun(GameResult.Success);
        Assert.NotNull(GameObject.Find("NextMission"));
        CurrencyMenus.vehicleType = VehicleType.Vehicle5;
        Program.Tap("NewCarMission");
        EngineHost.RunFrames(5);
        Assert.Equal(10, Game.LevelIndex);
    }
}
