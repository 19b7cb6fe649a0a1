/*
 * Checks that selection changes, saved scores, store data, hints, scene loads and time limits
 * behave as the game reads them back. Most checks write state through a singleton and then read it
 * back through the same singleton, often after clearing its cache or reloading a file under
 * IOUtils.DataPath. Some checks first write such a file directly. The scene and purchase checks
 * rely on EngineHost to advance frames or seconds, because loads finish and reward videos pay out
 * only after time has passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IAP;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>The player's selection, saved scores and store data, hints, scene loading and time limits.</summary>
public class SettingsAndSavedDataTests : FreshGame
{
    [Fact]
    public void SelectingModeAndLevelAppliesTheModeConfigAndRaisesChangeEvents()
    {
        // Both handlers are attached before any change, so the lists record every event raised
        // from here on.
        LevelSettings selection = GameSettings.Instance.levelSettings;
        var modes = new List<GameMode>();
        var vehicles = new List<VehicleType>();
        selection.GameModeChanged += modes.Add;
        selection.VehicleTypeChanged += vehicles.Add;

        // The mode is set before the level name, so choosing level07 applies the Required mode's
        // config: vehicle Vehicle6 and scenery "city".
        selection.GameMode = GameMode.Required;
        selection.LevelName = "level07";
        // Only the mode change is recorded, so setting LevelName raises no GameModeChanged event.
        Assert.Equal(new[] { GameMode.Required }, modes);
        Assert.Equal(VehicleType.Vehicle6, selection.VehicleType);
        Assert.Equal("city", selection.SceneryName);
        Assert.False(selection.IsModeSandbox());

        // In Sandbox mode a vehicle set directly is kept. The vehicles list holds only Vehicle2,
        // so the Vehicle6 applied earlier from the level config raised no VehicleTypeChanged
        // event.
        selection.GameMode = GameMode.Sandbox;
        selection.VehicleType = VehicleType.Vehicle2;
        Assert.Equal(new[] { VehicleType.Vehicle2 }, vehicles);
        Assert.Equal(VehicleType.Vehicle2, selection.VehicleType);
        Assert.True(selection.IsModeSandbox());
    }

    [Fact]
    public void ScoresAndUnlocksAreSavedPerModeAndDifficultyAndReadBack()
    {
        LevelScoreDataManager scores = LevelScoreDataManager.Instance;
        // A first load for Required/Normal/Vehicle7 yields 50 levels: indices 0-4 are unlocked and
        // the rest locked, starting at index 5.
        List<LevelScoreData> fresh = scores.LoadModeScores(GameMode.Required, GameDifficulty.Normal, VehicleType.Vehicle7);
        Assert.Equal(50, fresh.Count);
        Assert.All(fresh.Take(5), s => Assert.Equal(LevelState.Unlocked, s.LevelState));
        Assert.Equal(LevelState.Locked, fresh[5].LevelState);

        fresh[0].StarCount = 3;
        fresh[0].ScoreBest = 4000;
        scores.SaveModeScores(fresh, GameMode.Required, GameDifficulty.Normal, VehicleType.Vehicle7);
        // The level index is zero-based: unlocking 9 opens read[9] and leaves read[8] locked, so
        // unlocks skip no levels in between.
        scores.UnlockLevel(GameMode.Required, GameDifficulty.Normal, VehicleType.Vehicle7, 9);
        bool reloaded = false;
        // The handler is attached before the cache is cleared, so the flag shows that the next
        // LoadModeScores re-read the saved data rather than returning cached lists.
        scores.ScoreReloadHandler += () => reloaded = true;
        scores.ClearScoresCache();

        List<LevelScoreData> read = scores.LoadModeScores(GameMode.Required, GameDifficulty.Normal, VehicleType.Vehicle7);
        Assert.True(reloaded);
        Assert.Equal(new[] { 3, 4000 }, new[] { read[0].StarCount, read[0].ScoreBest });
        Assert.Equal(LevelState.Unlocked, read[9].LevelState);
        Assert.Equal(LevelState.Locked, read[8].LevelState);
        // Kids keeps its own saved progress. Index 4 is open by default, and index 9 stays locked
        // because the unlock went only to Normal.
        List<LevelScoreData> kids = scores.LoadModeScores(GameMode.Required, GameDifficulty.Kids, VehicleType.Vehicle7);
        Assert.Equal(new[] { LevelState.Unlocked, LevelState.Locked }, new[] { kids[4].LevelState, kids[9].LevelState });
    }

    [Fact]
    public void AnOlderScoreFileGrowsToTheLevelCountAndOpensTheLevelAfterAStarredLastOne()
    {
        // This file holds only two levels, both unlocked, and the last one has 2 stars. Loading
        // grows it to 50, keeps the stars at index 1, opens index 2 after the starred last level
        // and leaves index 3 locked.
        var old = new ScoresData { ModeScores = new List<Dictionary<VehicleType, LevelScoreData>>
        {
            new Dictionary<VehicleType, LevelScoreData> { { VehicleType.Vehicle7, new LevelScoreData { LevelState = LevelState.Unlocked, StarCount = 1 } } },
            new Dictionary<VehicleType, LevelScoreData> { { VehicleType.Vehicle7, new LevelScoreData { LevelState = LevelState.Unlocked, StarCount = 2 } } }
        } };
        IOUtils.CreateDirectoryInDataPath("Scores/");
        // Each mode and difficulty has one file under Scores/, holding one vehicle-keyed entry per
        // level, written with the same Serializer the manager reads.
        File.WriteAllBytes(IOUtils.DataPath + "Scores/Required_Normal", Serializer.Serialize(old));

        List<LevelScoreData> read = LevelScoreDataManager.Instance.LoadModeScores(GameMode.Required, GameDifficulty.Normal, VehicleType.Vehicle7);

        Assert.Equal(50, read.Count);
        Assert.Equal(2, read[1].StarCount);
        Assert.Equal(LevelState.Unlocked, read[2].LevelState);
        Assert.Equal(LevelState.Locked, read[3].LevelState);
    }

    [Fact]
    public void WithoutAReadableStoreFileTheStoreStartsEmpty()
    {
        Assert.Equal(0, StoreDataManager.LoadStoreData().CurrencyCount);

        IOUtils.CreateDirectoryInDataPath("Store/");
        // The content is not a serialized store. Loading still returns an empty ShopData with zero
        // coins and zero items, rather than failing.
        File.WriteAllText(IOUtils.DataPath + "Store/StoreData", "not a saved store");
        ShopData read = StoreDataManager.LoadStoreData();

        Assert.Equal(0, read.CurrencyCount);
        Assert.Equal(0, read.GetItemCount(GameItemID.continue_level));
    }

    [Fact]
    public void LoadingScreenHintsComeFromTheXmlResources()
    {
        var hints = new HintsDataManager();
        // The default hint file holds 13 texts.
        string[] texts = hints.LoadHintSet(HintsDataManager.defaultHintsFileName);

        Hint hint = hints.GetRandomHint(GameMode.Required);

        Assert.Equal(13, texts.Length);
        // The random hint's index points into the same array the set loaded.
        Assert.Equal(texts[hint.index], hint.text);
        Assert.Equal(texts[3], hints.GetHint(GameMode.Sandbox, 3).text);
        // An index past the set returns the shared Hint.ErrorHint instance, not null.
        Assert.Same(Hint.ErrorHint, hints.GetHint(GameMode.Required, 99));
    }

    /// <summary>Runs an action in its first Update, as a game script does during a frame.</summary>
    class CallDuringFrame : MonoBehaviour
    {
        public Action action;

        void Update()
        {
            // The action is cleared before it runs, so it runs in one Update at most, even if
            // later frames follow.
            Action run = action;
            action = null;
            if (run != null) run();
        }
    }

    static void LoadDuringFrame(string scene)
    {
        // The load is started from a component's Update inside EngineHost.Frame, so LoadUnityScene
        // runs mid-frame as it would from game scripts.
        new GameObject("Caller").AddComponent<CallDuringFrame>().action = () => UnitySceneManager.LoadUnityScene(scene);
        EngineHost.Frame();
    }

    [Fact]
    public void SceneLoadsAddCommonGarageOrEmptyAndSignalTheEndOneFrameLater()
    {
        var built = new List<string>();
        foreach (string name in new[] { "loading", "menu", "common", "garage", "empty", "game", "game_city" })
        {
            string scene = name;
            // Each registered builder adds its own scene name when built, so built lists the
            // scenes in build order.
            EngineHost.RegisterScene(scene, () => built.Add(scene));
        }
        var events = new List<string>();
        UnitySceneManager.LoadSceneStarted += s => events.Add("started " + s);
        UnitySceneManager.LoadSceneFinished += s => events.Add("finished " + s);
        EngineHost.Start("loading");

        LoadDuringFrame("menu");
        // A second load, made outside a frame while the menu load is still pending, adds the
        // garage scene without raising its own started event.
        UnitySceneManager.LoadUnityScene("garage");
        Assert.Equal(new[] { "loading", "menu", "common", "garage" }, built);
        Assert.Equal(new[] { "started menu" }, events);
        Assert.True(UnitySceneManager.IsLoading);
        // The finished event and the end of IsLoading arrive one frame after the builds.
        EngineHost.Frame();
        Assert.Equal(new[] { "started menu", "finished menu" }, events);
        Assert.False(UnitySceneManager.IsLoading);

        GameSettings.Instance.levelSettings.GameMode = GameMode.Required;
        built.Clear();
        events.Clear();
        LoadDuringFrame("game");
        // Loading "game" in Required mode builds the empty scene first, then game_city, then game
        // and common.
        Assert.Equal(new[] { "empty", "game_city", "game", "common" }, built);
        EngineHost.Frame();
        // The finished event names game_city, not game. CurrentSceneEquals still reports game,
        // with menu as the previous scene.
        Assert.Equal(new[] { "started game", "finished game_city" }, events);
        Assert.True(UnitySceneManager.CurrentSceneEquals("game") && UnitySceneManager.PreviousSceneEquals("menu"));
    }

    [Fact]
    public void TimeLimitsFollowTheDifficultyAndTheMoreTimePurchase()
    {
        StartGame();
        var level = new ParkingGame.Levels.LevelSettings { LevelName = "level01", TargetTime = 30 };
        LevelSettingsModifierManager modifier = LevelSettingsModifierManager.Instance;
        Func<GameDifficulty, float[]> limits = d =>
        {
            // ModifySettings returns adjusted settings, and the level passed in keeps its
            // TargetTime of 30.
            ParkingGame.Levels.LevelSettings s = modifier.ModifySettings(level, d);
            return new[] { s.TargetTime, (float)s.LevelParameters[LevelSettingsParameters.DefaultTimeLimit.ToString()] };
        };

        // Normal keeps 30/30 and Kids doubles it to 60/60. Fun gives 37 and 38, and Baby gives a
        // target of -120 with a default limit of 120.
        Assert.Equal(new[] { 30f, 30f }, limits(GameDifficulty.Normal));
        Assert.Equal(new[] { 60f, 60f }, limits(GameDifficulty.Kids));
        Assert.Equal(new[] { 37f, 38f }, limits(GameDifficulty.Fun));
        Assert.Equal(new[] { -120f, 120f }, limits(GameDifficulty.Baby));
        Assert.Equal(30f, level.TargetTime);

        // The "more time" item is bought as the store sells it: with a watched reward video.
        StoreManager.Instance.TryPurchuase(IAPItemID.iap_more_time);
        // Two seconds let the reward video finish so the purchase completes before the limits are
        // read again.
        EngineHost.RunSeconds(2f);

        // After the purchase, only the target time rises: Normal goes from 30 to 45 and Fun from
        // 37 to 56. The default time limit parameter stays as before.
        Assert.Equal(new[] { 45f, 30f }, limits(GameDifficulty.Normal));
        Assert.Equal(new[] { 56f, 38f }, limits(GameDifficulty.Fun));
    }
}
