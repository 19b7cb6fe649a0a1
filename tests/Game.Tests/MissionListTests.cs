/*
 * Drives the game through its menus with simulated taps, swipes and key presses on the engine
 * host, then checks the mission list, its vehicle purchase prompts, the game-mode menu, the menu
 * counters, end-of-run rewards and ads, and moving on to another mission. Tests that need a played
 * mission write scores straight into LevelScoreDataManager before opening the menu, so the list
 * and counters show them. Swipe, SwipeToTheSixthMission and EndRun bundle the input sequences the
 * tests repeat. Dispose calls Leave before the FreshGame teardown.
 */
using System;
using System.Collections.Generic;
using IAP;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using UnityEngine;
using Xunit;

/// <summary>The menu's mission list, its counters, locks and rewards, the game-mode menu; and going on to another mission from a level's end.</summary>
public class MissionListTests : FreshGame, IDisposable
{
    /// <summary>The truck's first mission was played to two stars.</summary>
    static void FirstMissionPlayed()
    {
        // Index 0 of the Required/Normal/Vehicle7 list is that vehicle's first mission; the change
        // counts only once the whole list is saved back.
        List<LevelScoreData> scores = LevelScoreDataManager.Instance.LoadModeScores(GameMode.Required, GameDifficulty.Normal, VehicleType.Vehicle7);
        scores[0].StarCount = 2;
        scores[0].ScoreBest = 3000;
        scores[0].TimeBest = 15.5f;
        LevelScoreDataManager.Instance.SaveModeScores(scores, GameMode.Required, GameDifficulty.Normal, VehicleType.Vehicle7);
    }

    /// <summary>
    /// Declared with new and with IDisposable listed again on the class, so a call through
    /// IDisposable lands here; Leave runs before the base teardown.
    /// </summary>
    public new void Dispose()
    {
        Leave();
        base.Dispose();
    }

    /// <summary>
    /// Find returns null for a missing child, so a wrong name fails with an exception instead of an
    /// assertion message.
    /// </summary>
    static string Label(Transform button, string name) { return button.Find(name).GetComponent<exSpriteFont>().text; }

    /// <summary>A finger swiped from x to x + dx along the middle of the screen, in steps, then let go and left to settle.</summary>
    static void Swipe(float x, float dx, int steps = 10)
    {
        // Positions are offsets from (640, 360); x chooses where along the row the finger lands.
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(640f + x, 360f) });
        EngineHost.Frame();
        for (int i = 1; i <= steps; i++)
        {
            // With x = 400, dx = -800 and 10 steps, the finger moves from 1040 to 240 in 80-pixel
            // steps, one frame each.
            Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(640f + x + dx * i / steps, 360f) });
            EngineHost.Frame();
        }
        Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(640f + x + dx, 360f) });
        EngineHost.Frame();
        // With no touches set, the next frames see the finger lifted; the second of running lets
        // the list settle on a page.
        Input.SetTouches();
        EngineHost.RunSeconds(1f);
    }

    /// <summary>Opens the mission list from the menu and swipes it on to the police car's first mission (the sixth page).</summary>
    static void SwipeToTheSixthMission()
    {
        Menu();
        Program.Tap("PlayButton");
        EngineHost.RunFrames(3);
        // One swipe moves the list one page, as the level02 check in the purchase test shows, so
        // five swipes from the first page end on the sixth.
        for (int i = 0; i < 5; i++) Swipe(400f, -800f);
    }

    [Fact]
    public void TheMissionListShowsEachMissionsResultsAndLockAndATapStartsTheMissionAsALevel()
    {
        FirstMissionPlayed();
        Menu();
        // Closed, the list takes no tap: one where its first mission stands leaves the main menu open.
        Tap(0f, 0f);
        EngineHost.RunFrames(3);
        Assert.Equal("MainMenu", MenuManager.Instance.CurrentMenu.name);
        Program.Tap("PlayButton");
        EngineHost.RunFrames(3);
        Assert.True(Open("Levels"));

        // One mission a page, in a row to the right.
        Assert.Equal(new[] { 0f, 1000f, 5000f }, Array.ConvertAll(new[] { "level01", "level02", "level06" }, name => GameObject.Find(name).transform.position.x));
        MissionButton first = GameObject.Find("level01").GetComponent<MissionButton>();
        Assert.Equal(LevelState.Unlocked, first.State);
        // With StarCount 2 only the middle of the three star objects is active, so the stars are
        // not lit from left to right by count.
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(first.stars, star => star.activeSelf));
        // 3000 is shown with a thousands separator and 15.5 seconds as minutes:seconds with two
        // decimals.
        Assert.Equal(new[] { "1", "3,000", "0:15.50", "500", "100.00" }, Array.ConvertAll(new[] { "Number", "Score", "Time", "Reward", "Distance" }, name => Label(first.transform, name)));
        Assert.StartsWith("Drive to the marked spot", Label(first.transform, "Description"));
        MissionButton sixth = GameObject.Find("level06").GetComponent<MissionButton>();
        Assert.Equal(LevelState.Locked, sixth.State);
        Assert.All(sixth.stars, star => Assert.False(star.activeSelf));

        string hint = null;
        // The ?? keeps the first hint read when the Loading menu opens, so later menus can't
        // overwrite it.
        MenuManager.Instance.MenuOpened += menu => hint = hint ?? (menu.name == "Loading" ? Program.Text("Hint") : null);
        Program.Tap("level01");
        EngineHost.RunFrames(5);
        Assert.Contains(hint, Resources.Load<TextAsset>("Hints/defaultHints").text);
        Assert.Equal("game_city", Application.loadedLevelName);
        // LevelIndex is zero-based: level01 is 0, and level06 is 5 in the purchase test.
        Assert.Equal(0, Game.LevelIndex);
        Assert.Equal(GameState.WaitingForPlayer, Game.GameState);
        Assert.Equal(GameplayType.Level, Settings.GameSettings.Instance.levelSettings.GameplayType);
    }

    [Fact]
    public void ALockedMissionOffersItsVehicleForCoinsAndTheBuyButtonBuysItAndOpensItsMissions()
    {
        // 6200 coins cover the 5000 price and leave 1200, as checked after the purchase.
        StoreManager.Instance.SetCurrencyCount(6200);
        // A swipe that starts on a mission moves the list and starts nothing.
        Menu();
        Program.Tap("PlayButton");
        EngineHost.RunFrames(3);
        // This swipe starts at x = 0, where the mission sits: the scene stays "menu" and level02
        // moves into view at x = 0.
        Swipe(0f, -800f);
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.Equal(0f, GameObject.Find("level02").transform.position.x);
        for (int i = 0; i < 4; i++) Swipe(400f, -800f);

        // With enough coins, a tap on the locked mission opens the enough-currency prompt instead
        // of starting a level.
        Tap(0f, 0f);
        EngineHost.RunSeconds(1f);
        Assert.True(Open(CurrencyMenus.CommonEnoughCurrencyMenuName));
        Assert.Equal("menu", Application.loadedLevelName);
        Transform prompt = GameObject.Find("CommonCurrencyMenus/CommonCurrencyEnoughMenu").transform;
        Assert.Equal("5000", prompt.Find("Price").GetComponent<Label>().Text);
        Assert.True(prompt.Find("VehicleImages/Vehicle6").gameObject.activeSelf);
        Assert.False(prompt.Find("VehicleImages/Vehicle7").gameObject.activeSelf);

        // Closed, the prompt leaves the garage vehicle as it was.
        Tap(150f, -100f);
        EngineHost.RunSeconds(1f);
        Assert.Equal(VehicleType.Vehicle7, Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType);
        // Reopens the prompt so its buy button can be tapped.
        Tap(0f, 0f);
        EngineHost.RunSeconds(1f);

        // The buy button, on the left of the prompt.
        Tap(-150f, -100f);
        EngineHost.RunSeconds(1f);
        // 6200 - 5000 = 1200.
        Assert.Equal(1200, StoreManager.Instance.CurrencyCount);
        Assert.True(StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_vehicle_1));
        // The purchase also makes the bought vehicle the garage's current one.
        Assert.Equal(VehicleType.Vehicle6, Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType);
        Assert.False(Open(CurrencyMenus.CommonEnoughCurrencyMenuName));
        // The list shows the bought vehicle's missions open, and a tap starts the one in view.
        Assert.Equal(new[] { LevelState.Unlocked, LevelState.Unlocked }, Array.ConvertAll(new[] { "level06", "level10" }, name => GameObject.Find(name).GetComponent<MissionButton>().State));
        Tap(0f, 0f);
        EngineHost.RunFrames(5);
        // level06 is index 5.
        Assert.Equal(5, Game.LevelIndex);
    }

    [Fact]
    public void WithTooFewCoinsALockedMissionIsRefusedAndItsBuyButtonOpensTheCoinShopWhosePacksCostVideos()
    {
        // 1200 is below the 5000 price, so the not-enough prompt opens instead.
        StoreManager.Instance.SetCurrencyCount(1200);
        SwipeToTheSixthMission();

        Tap(0f, 0f);
        EngineHost.RunSeconds(1f);
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.True(Open(CurrencyMenus.CommonNotEnoughCurrencyMenuName));
        Assert.Equal("5000", GameObject.Find("CommonCurrencyMenus/CommonCurrencyNotEnoughMenu/Price").GetComponent<Label>().Text);

        // The same button position as buy, here leading to the coin shop.
        Tap(-150f, -100f);
        EngineHost.RunSeconds(1f);
        Assert.False(Open(CurrencyMenus.CommonNotEnoughCurrencyMenuName));
        Assert.True(Open("Shop_Currency"));
        // The packs stand on the shop's grid in the order of their names.
        Assert.Equal(new[] { -400f, 0f, 400f }, Array.ConvertAll(new[] { "Pack1", "Pack3", "Pack5" }, name => Mathf.Round(GameObject.Find(name).transform.localPosition.x)));

        Program.Tap("Pack1");
        EngineHost.RunSeconds(2f);
        // Pack1 adds 3000 coins (1200 to 4200), still short of the 5000 price, and buys no
        // vehicle.
        Assert.Equal(4200, StoreManager.Instance.CurrencyCount);
        Assert.False(StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_vehicle_1));
    }

    [Fact]
    public void TheGameModeMenuOffersTheDifficultiesByPackOrStarsAndFreeDriveStartsTheSandboxWhateverMissionWasLast()
    {
        // The kids' pack costs one reward video here.
        PlayerPrefs.SetInt("iap_level_Kids_adcounts", 1);
        Menu();
        // Without a pack Play opens the mission list, whose police card, too dear, offers coins from the shop.
        foreach (string button in new[] { "PlayButton", "PoliceCard", "BuyCoins", "iap_level_Kids", "Shop_Currency/Close" })
        {
            // Two seconds after each tap let the menus and the purchase settle.
            Program.Tap(button);
            EngineHost.RunSeconds(2f);
        }
        // Escape backs out of the mission list to the main menu.
        Press(KeyCode.Escape);
        EngineHost.RunSeconds(1f);

        // With the kids' pack bought, Play now opens the game-mode menu instead of the mission
        // list.
        Program.Tap("PlayButton");
        EngineHost.RunSeconds(1f);
        Assert.Equal("GameMode", MenuManager.Instance.CurrentMenu.name);
        Program.Tap("Mode3Fun");
        EngineHost.RunSeconds(1f);
        // The difficulty the popup is about is not chosen, and closing the popup keeps Normal.
        Assert.Equal("StarsPopup", MenuManager.Instance.CurrentPopupMenu.name);
        Assert.Equal(GameDifficulty.Normal, Settings.GameSettings.Instance.levelSettings.GameDifficulty);
        Program.Tap("CloseStars");
        EngineHost.RunSeconds(1f);
        Assert.Null(MenuManager.Instance.CurrentPopupMenu);
        Assert.Equal("GameMode", MenuManager.Instance.CurrentMenu.name);
        Assert.Equal(GameDifficulty.Normal, Settings.GameSettings.Instance.levelSettings.GameDifficulty);

        // The bought difficulty goes straight to the mission list and sets Kids.
        Program.Tap("Mode2Kids");
        EngineHost.RunSeconds(1f);
        Assert.Equal("Levels", MenuManager.Instance.CurrentMenu.name);
        Assert.Equal(GameDifficulty.Kids, Settings.GameSettings.Instance.levelSettings.GameDifficulty);

        Press(KeyCode.Escape);
        EngineHost.RunSeconds(1f);
        // A later mission set as the last one, to show free drive ignores it.
        Settings.GameSettings.Instance.levelSettings.LevelName = "level07";
        Program.Tap("Mode5FreeDrive");
        EngineHost.RunFrames(10);
        Assert.Equal("game_city", Application.loadedLevelName);
        Assert.Equal(GameState.WaitingForPlayer, Game.GameState);
        // Free drive always loads level01's settings and scores with SearchScore.
        Assert.Equal("level01", Settings.GameSettings.Instance.loadedLevelSettings.LevelName);
        Assert.IsType<SearchScore>(Game.Score);
        Assert.Equal("FREE DRIVE", Program.Text("ModeName"));
    }

    [Fact]
    public void CountersShowTheMissionsCompletedAndTheStarsEarnedOnEachDifficulty()
    {
        FirstMissionPlayed();
        // The reward per video shown on the menu comes from this remote parameter.
        PluginManager.SetRemoteParameter("VIDEO_AD_CURRENCY_REWARD", "50");
        Menu();

        // 1 of 50 missions done; the truck's own counter shows 1 of its 5.
        Assert.Equal("1/50", Program.Text("ModeMissions"));
        Assert.NotNull(GameObject.Find("Levels/VehicleImages/Vehicle7"));
        Assert.Null(GameObject.Find("Levels/VehicleImages/Vehicle6"));
        Assert.Equal("1/50", Program.Text("AllMissions"));
        Assert.Equal("1/5", Program.Text("TruckMissions"));
        Assert.Equal("NORMAL", Program.Text("Difficulty"));
        // 2 stars of 150, that is three stars for each of the 50 missions.
        Assert.Equal("2/150", Program.Text("StarCount"));
        Assert.Equal("50", Program.Text("FreeCoinsCount"));
    }

    /// <summary>Drives off and ends the run with the result, as a finish or a crash does, and waits for the end screen.</summary>
    static void EndRun(GameResult result)
    {
        // Holds the pedal until the run has started, then lets go, so the end animation plays on a
        // started run.
        Program.Pedal(60f, () => Game.IsGameStarted);
        Program.Lift();
        Game.PlayEndGameAnimation(result);
        // Three seconds let the end animation finish and the end screen open.
        EngineHost.RunSeconds(3f);
    }

    [Fact]
    public void NewStarsPayAQuarterOfTheMissionsRewardEachAndTheThirdAnotherQuarter()
    {
        // level02 (reward 1100) with no stars yet: a quick finish earns all three, and the full reward.
        Play("level02");
        int coins = IAP.StoreManager.Instance.CurrencyCount;
        EndRun(GameResult.Success);
        // With a quarter of 1100 (275) for each new star, three stars pay 825, and the third star
        // another 275, 1100 in all.
        Assert.Equal(3, Game.Score.StarCount);
        Assert.Equal(coins + 1100, IAP.StoreManager.Instance.CurrencyCount);

        // Replays the same mission; its three stars are already saved, so a second three-star
        // finish pays nothing.
        Game.LoadLevel();
        EngineHost.RunFrames(3);
        EndRun(GameResult.Success);
        Assert.Equal(coins + 1100, IAP.StoreManager.Instance.CurrencyCount);
    }

    [Fact]
    public void EveryThirdFailedMissionFromTheListEndsWithAnInterstitial()
    {
        Menu();
        Program.Tap("PlayButton");
        Program.Tap("level01");
        EngineHost.RunFrames(5);
        var ads = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            EndRun(GameResult.Failed);
            // Split on the log line gives one more piece than it has matches, so this counts the
            // interstitials so far; the log keeps growing, so 0, 0, 1 means only the third failure
            // showed one.
            ads.Add(Log.ToString().Split("fullscreen ad DEFAULT").Length - 1);
            Program.Tap("RestartButton");
            EngineHost.RunFrames(5);
        }
        Assert.Equal(new[] { 0, 0, 1 }, ads);
    }

    [Fact]
    public void AFailedMissionsSkipUnlocksTheLockedNextOneForAVideoAndStartsIt()
    {
        Menu();
        Program.Tap("PlayButton");
        EngineHost.RunFrames(3);
        // Four swipes from the first page reach level05, whose next mission, mission 6, is still
        // locked.
        for (int i = 0; i < 4; i++) Swipe(400f, -800f);
        Program.Tap("level05");
        EngineHost.RunFrames(5);
        EndRun(GameResult.Failed);
        // A failed run offers no NextMission button, only the skip.
        Assert.Null(GameObject.Find("NextMission"));

        Program.Tap("SkipMission");
        EngineHost.RunSeconds(1f);
        Assert.Equal("UNLOCK MISSION 6 FOR", Program.Text("UnlockTitle"));
        Program.Tap("UnlockByVideo");
        EngineHost.RunSeconds(5f);
        // The skipped-to mission is level06, index 5, and waits for the player.
        Assert.Equal(5, Game.LevelIndex);
        Assert.Equal(GameState.WaitingForPlayer, Game.GameState);
    }

    [Fact]
    public void AfterAWinNextMissionStartsTheNextMissionAndTheVehicleOfferOnceBoughtStartsThatVehiclesFirst()
    {
        // 5000 coins are exactly the vehicle price seen in the other tests.
        StoreManager.Instance.SetCurrencyCount(5000);
        Play("level10");
        EndRun(GameResult.Success);
        Program.Tap("NextMission");
        EngineHost.RunFrames(5);
        // level10 is index 9, so the next mission is index 10.
        Assert.Equal(10, Game.LevelIndex);

        EndRun(GameResult.Success);
        // The second win ends on an offer of the next vehicle; buying it starts that vehicle's
        // first mission, index 5.
        Program.Tap("BuyNextVehicle");
        EngineHost.RunSeconds(1f);
        Program.Tap("EndScreenCurrencyMenus/EndScreenCurrencyEnoughMenu/BuyVehicle");
        EngineHost.RunFrames(10);
        Assert.Equal(5, Game.LevelIndex);
    }
}
