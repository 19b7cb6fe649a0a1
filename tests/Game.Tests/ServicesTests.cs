/*
 * Checks the game's services and menus from start-up on: the initialisation events, the
 * first-launch menu skip, video ads and their analytics, popups enabled through remote parameters,
 * cross-promotion, coins, leaderboards, graphics quality and the game server. Each test sets
 * PluginManager values, remote parameters or PlayerPrefs before StartGame or Play. It then runs
 * frames or seconds and checks menu states, PlayerPrefs, scene names and the console text that
 * FreshGame captures in Log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BuildVersionInfo;
using IAP;
using ParkingGame.Gameplay;
using UnityEngine;
using Xunit;

public class ServicesTests : FreshGame
{
    [Fact]
    public void StartUpInitialisesTheServicesAndMovesOnToTheMenuWithTheBuildLabel()
    {
        // FreshGame cleared the static events, so these counters see only this start-up.
        int initialized = 0, refreshed = 0;
        string finished = null;
        ApplicationInitialization.InitializedEvent += () => initialized++;
        ApplicationInitialization.Refresh += () => refreshed++;
        UnitySceneManager.LoadSceneFinished += scene => finished = scene;

        StartGame();

        // Each event fires once, the loaded scene and the last finished load are both menu,
        // loading has ended, and the store has initialised.
        Assert.Equal(new object[] { 1, 1, true, "menu", "menu", false, true }, new object[] { initialized, refreshed,
            ApplicationInitialization.IsInitialized, Application.loadedLevelName, finished, UnitySceneManager.IsLoading, StoreManager.Instance.IsInitialized });
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BuildVersionGUI>());
        Assert.Equal("DEVELOPMENT BUILD, version 1.0, build 1, 2026/12/13 00:00", BuildVersion.Instance.BuildInfo.ToString());
        Assert.Contains(BuildVersion.Instance.BuildInfo.ToString(), GUI.FrameTexts);
        // The plugin prints the game state it is given. Here it is the main menu.
        Assert.Contains("SETTING PM GAME STATE TO : MainMenu:MENU", Log.ToString());
    }

    [Fact]
    public void FirstLaunchSkipsTheMenuIntoTheFirstStartedLevelAndReportsGameplay()
    {
        // Without the skip flag, start-up goes straight into a level. Ten more frames run on top
        // of StartGame's ten so the level scene can load.
        StartGame(menuSkipDone: false);
        EngineHost.RunFrames(10);

        Assert.Equal("game_city", Application.loadedLevelName);
        Assert.Equal("level01", Settings.GameSettings.Instance.levelSettings.LevelName);
        // The flag is set to 1 once the skip has happened.
        Assert.Equal(1, PlayerPrefs.GetInt("WasMenuSkipped"));
        Assert.Contains("SETTING PM GAME STATE TO : Gameplay:GAMEPLAY", Log.ToString());
    }

    [Fact]
    public void FirstLaunchSkipsIntoNoLockedMission()
    {
        // The garage holds the police car, whose missions are still locked.
        Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType = VehicleType.Vehicle6;
        // With the police car in the garage there is no unlocked mission to skip into. Start-up
        // stays on the main menu, with Loading closed, but still sets the flag.
        StartGame(menuSkipDone: false);
        EngineHost.RunFrames(10);

        Assert.Equal("menu", Application.loadedLevelName);
        Assert.False(Open("Loading"));
        Assert.True(Open("MainMenu"));
        Assert.Equal(1, PlayerPrefs.GetInt("WasMenuSkipped"));
    }

    [Fact]
    public void AVideoAdDimsTheScreenReportsItsOutcomeAndIsLogged()
    {
        StartGame();
        var cycle = new List<string>();
        VideoAdRequest.VideoAdCycleStarted += variant => cycle.Add("started " + variant);
        VideoAdRequest.VideoAdCycleCompleted += variant => cycle.Add("completed " + variant);
        VideoAdRequest.VideoAdCycleFailed += variant => cycle.Add("failed " + variant);
        // The dimmer layer that covers everything. It must be on while an ad plays and off once
        // the ads are over.
        GameObject dimmer = DimmManager.Instance.layers[(int)DimmLayer.Everything].gameObject;

        // The first ad uses the plugin's default answer. Half a second in, only its start is
        // reported and the screen is dimmed.
        VideoAdRequest.ShowVideoAdOnly(VideoAdRequest.VideoAdVariant.CRASH);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(new[] { "started CRASH" }, cycle);
        Assert.True(dimmer.activeSelf);
        EngineHost.RunSeconds(1f);
        // The next video ad the plugin plays will fail.
        PluginManager.VideoAdAnswer = VideoAdResult.Failed;
        VideoAdRequest.ShowVideoAdOnly(VideoAdRequest.VideoAdVariant.UNLOCK_LEVEL);
        EngineHost.RunSeconds(1.5f);

        // By now the CRASH cycle has completed, the UNLOCK_LEVEL cycle has started and failed, and
        // the dimmer is off again.
        Assert.Equal(new[] { "started CRASH", "completed CRASH", "started UNLOCK_LEVEL", "failed UNLOCK_LEVEL" }, cycle);
        Assert.False(dimmer.activeSelf);
        foreach (string logged in new[] { "VIDEO_AD_REQUESTED_CRASH {MenuWindow=menu_MainMenu}", "VIDEO_AD_SUCCESS_CRASH", "VIDEO_AD_FAIL_UNLOCK_LEVEL" })
        {
            // Each ad event is printed as an analytics line. The request line also carries the
            // menu that was open.
            Assert.Contains("[Analytics] " + logged, Log.ToString());
        }
    }

    [Fact]
    public void TheCrashVideoMenuFollowsAdAvailabilityAndAFailedVideoIsReportedOnceItsPopupIsClosedAndTheMenuIsBack()
    {
        Play("level01");
        MenuWindow menu = MenuManager.Instance.GetMenu("CrashVideoAdMenu");
        GameObject badge = menu.transform.Find("VideoAdBadge").gameObject;
        LevelTests.CrashIntoTheBarrierBehind();
        EngineHost.RunSeconds(1f);
        Assert.Equal(MenuWindow.MenuState.Open, menu.CurrentMenuState);
        Assert.True(badge.activeSelf);
        // With ads unavailable, a pause and resume of the app makes the menu check again. Two
        // frames later the video badge is hidden.
        PluginManager.VideoAdsAvailable = false;
        EngineHost.ApplicationPause(true);
        EngineHost.ApplicationPause(false);
        EngineHost.RunFrames(2);
        Assert.False(badge.activeSelf);
        PluginManager.VideoAdsAvailable = true;

        var outcomes = new List<string>();
        // Listens for the failure of the watch-video condition on the crash menu.
        menu.GetComponentInChildren<WatchVideoAdCondition>().ConditionFailedEvent += condition => outcomes.Add("failed");
        PluginManager.VideoAdAnswer = VideoAdResult.Failed;
        Program.Tap("CrashVideoAdContinue");
        EngineHost.RunSeconds(2f);
        // A failed video opens the not-available popup. The failure is not reported yet.
        Assert.Equal(MenuWindow.MenuState.Open, MenuManager.Instance.GetMenu("VideoAdNotAvailableMenu").CurrentMenuState);
        Assert.Empty(outcomes);
        Program.Tap("VideoAdNotAvailableClose");
        // The failure is reported only once the popup is closed.
        Assert.Equal(new[] { "failed" }, outcomes);
        EngineHost.RunSeconds(1f);
        // The crash menu is back, and declining it leads to the end screen.
        Program.Tap("CrashVideoAdEnd");
        EngineHost.RunSeconds(3f);
        Assert.Equal(GameState.EndGameScreen, Game.GameState);
    }

    [Fact]
    public void FreeDriveStopsForAVideoAdAfterACountdownAndThenGoesOn()
    {
        // Sets the automatic-ad interval to one second for this test.
        PluginManager.SetRemoteParameter("FREE_DRIVE_AUTO_ADVERT_INTERVAL", "1");
        StartGame();
        Settings.GameSettings.Instance.levelSettings.GameMode = GameMode.Sandbox;
        // Loads the game scene in sandbox mode directly, and StartGame on the GameManager begins
        // the run without any driving.
        UnitySceneManager.LoadUnityScene("game");
        EngineHost.RunFrames(10);
        GameManager.Instance.StartGame();
        MenuWindow popup = MenuManager.Instance.GetMenu("AutoAdPopup");

        // No ad in the first 30 s of a game; then one each interval (1 s here), after a 5 s countdown that pauses the level.
        EngineHost.RunSeconds(30.5f, 0.1f);
        Assert.Equal(MenuWindow.MenuState.Closed, popup.CurrentMenuState);
        EngineHost.RunSeconds(1f, 0.1f);
        Assert.Equal(MenuWindow.MenuState.Open, popup.CurrentMenuState);
        Assert.True(GameManager.Instance.IsPaused);
        // The countdown label starts at five.
        Assert.Equal("5...", popup.GetComponentInChildren<Label>().Text);
        EngineHost.RunSeconds(6f, 0.1f);
        // After the countdown the ad has played, the popup has closed and the game runs again. A
        // second later the next popup opens.
        Assert.Contains("[PluginManager] video ad FREE_ROAM_AUTO_AD", Log.ToString());
        Assert.Equal(MenuWindow.MenuState.Closed, popup.CurrentMenuState);
        Assert.False(GameManager.Instance.IsPaused);
        EngineHost.RunSeconds(1f, 0.1f);
        Assert.Equal(MenuWindow.MenuState.Open, popup.CurrentMenuState);
    }

    [Fact]
    public void OpeningTheLevelsMenuPlacesItsCrossPromotionIcon()
    {
        StartGame();
        AdvertIconPlacement icon = GameObject.Find("LevelsAdvertIcon").GetComponent<AdvertIconPlacement>();
        Assert.Equal(1, AdvertIconManager.Instance.GetVariantIconCount(IconPlacementVariant.CommonSceneLevelsMenu));

        // Opening the levels menu places the single icon registered for that placement.
        Program.Tap("PlayButton");
        EngineHost.RunFrames(3);

        Assert.Equal(new[] { 140, 640 }, new[] { icon.PositionX, icon.PositionY });
    }

    [Fact]
    public void TheFreeCoinsButtonPaysTheVideoRewardOnlyForAWatchedVideo()
    {
        StartGame();
        // The reward is paid when the video completes, not at the tap: 0 coins right after it and
        // 1 after 1.5 seconds.
        Program.Tap("VideoCoinsButton");
        Assert.Equal(0, StoreManager.Instance.CurrencyCount);
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(1, StoreManager.Instance.CurrencyCount);

        // A canceled video pays nothing and shows the canceled popup instead.
        PluginManager.VideoAdAnswer = VideoAdResult.Canceled;
        Program.Tap("VideoCoinsButton");
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(1, StoreManager.Instance.CurrencyCount);
        Assert.Equal("VideoAdCanceledMenu", MenuManager.Instance.CurrentPopupMenu.name);
    }

    [Fact]
    public void ASuccessOnAConfiguredLevelShowsTheCrossPromotionAndTheRatePopupOnTheEndScreen()
    {
        // Both remote lists hold "1", so a success on level 1 triggers both the cross-promotion
        // and the rate popup.
        PluginManager.SetRemoteParameter("SUCCESS_LEVELS_CROSS_PROMO", "1");
        PluginManager.SetRemoteParameter("SUCCESS_LEVELS_RATE_POPUP", "1");
        StartGame(menuSkipDone: false);
        EngineHost.RunFrames(10);

        GameManager.Instance.StartGame();
        // Ends the first-launch level with a success directly, without driving.
        GameManager.Instance.PlayEndGameAnimation(GameResult.Success);
        EngineHost.RunSeconds(3f);

        Assert.Contains("[PluginManager] fullscreen ad CROSS_PROMO", Log.ToString());
        // A PlayerPrefs key records that the promotion was shown for Required mode, level 1.
        Assert.Equal(1, PlayerPrefs.GetInt("WasCrossPromoDisplayedRequired1"));
        Assert.Equal("RatePopup", MenuManager.Instance.CurrentPopupMenu.name);
        Program.Tap("RateLater");
        EngineHost.RunSeconds(1f);
        Assert.Equal(MenuWindow.MenuState.Closed, MenuManager.Instance.GetMenu("RatePopup").CurrentMenuState);
    }

    [Fact]
    public void AfterAFailedLevelTheCrossPromoBannerShowsAnAppThatIsNotInstalled()
    {
        // Every listed app but APP_ID_5 counts as installed, so APP_ID_5 is the only id left for
        // the banner.
        PluginManager.InstalledApps.AddRange(new[] { "APP_ID_1", "APP_ID_2", "APP_ID_3", "APP_ID_4", "APP_ID_6", "APP_ID_7" });
        PluginManager.SetRemoteParameter("CUSTOM_BANNER_INTERVAL", "1");
        StartGame(menuSkipDone: false);
        EngineHost.RunFrames(10);
        Assert.Equal(new[] { "APP_ID_5" }, InstalledAppsBase.Instance.NotInstalledIDs);

        GameManager.Instance.StartGame();
        GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
        EngineHost.RunSeconds(3f);

        Transform banner = ShowInMode.Instance.transform;
        // Only the banner child named for the app that is not installed is active.
        Assert.Equal(new[] { "APP_ID_5" }, banner.Cast<Transform>().Where(app => app.gameObject.activeSelf).Select(app => app.name));
    }

    [Fact]
    public void LeaderboardsAreChosenByTheDifficulty()
    {
        // No start-up is needed. The leaderboard ID follows only the difficulty.
        Settings.GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Kids;

        Assert.Equal("leaderboard_Kids", LeaderboardManager.Instance.GetCurrentLeaderboardID());
        // Neither the mode, the vehicle nor the level appears in the created ID.
        Assert.Equal("leaderboard_Baby", LeaderboardManager.Instance.CreateLeaderboardID(GameMode.Sandbox, GameDifficulty.Baby, VehicleType.Vehicle7, "level02"));
    }

    [Fact]
    public void TheFirstCoinSpendInReviewOpensTheCloudSaveInfoWhoseButtonSavesThePrefs()
    {
        PluginManager.InReview = true;
        StartGame();
        // Gives the player enough coins for the continue purchase.
        StoreManager.Instance.SetCurrencyCount(2000);
        Assert.Equal(MenuWindow.MenuState.Closed, MenuManager.Instance.GetMenu("CloudInfo").CurrentMenuState);

        // In review, the first coin spend opens the cloud-save info a tenth of a second later.
        StoreManager.Instance.TryCurrencyPurchase(GameItemID.continue_level);
        EngineHost.RunSeconds(0.1f);
        Assert.Equal(MenuWindow.MenuState.Open, MenuManager.Instance.GetMenu("CloudInfo").CurrentMenuState);
        string prefs = Path.Combine(Application.persistentDataPath, PlayerPrefs.FileName);
        Assert.DoesNotContain("WasCloudInfoDisplayed", File.ReadAllText(prefs));
        // A tap 250 below the centre presses the info's button. The prefs file on disk then holds
        // the displayed flag.
        Tap(0f, -250f);
        Assert.Contains("WasCloudInfoDisplayed", File.ReadAllText(prefs));
    }

    [Fact]
    public void ServiceButtonsShowByWhatTheServicesOfferAndThePlayButtonVariantIsKept()
    {
        PluginManager.EnabledFunctionalities.Add(PMFunctionality.OfferWall);
        StartGame();

        // The store is ready; outside the consent region, with the offer wall and no rating offered by the plugin, and variant 0.
        string[] buttons = { "RestoreButton", "ConsentButton", "FreeCoinsButton", "RateButton", "Green", "Red" };
        // GameObject.Find returns only active objects, so these are the buttons the services left
        // shown.
        Assert.Equal(new[] { "RestoreButton", "FreeCoinsButton", "Green" }, buttons.Where(name => GameObject.Find(name) != null));
        // The default of -1 tells an unset preference apart from variant 0.
        Assert.Equal(0, PlayerPrefs.GetInt("PlayVariantsMenu", -1));
        // The tap lands on the play variant button, and its click is logged with variant 0.
        Tap(-500f, -250f);
        Assert.Contains("[Analytics] PLAY_VARIANT_BUTTON_CLICKED {Button_Name=PlayVariants, Scene=Menu, Variant_Number=0}", Log.ToString());
    }

    [Fact]
    public void TheMenuKeyOpensTheSettingsAndTheBackKeyGoesBackThenAsksToQuit()
    {
        StartGame();
        // The menu key opens Settings, and the first back key returns to the main menu with no
        // popup shown.
        Press(KeyCode.Menu);
        Assert.Equal("Settings", MenuManager.Instance.CurrentMenu.name);
        Press(KeyCode.Escape);
        Assert.Equal("MainMenu", MenuManager.Instance.CurrentMenu.name);
        Assert.Null(PluginManager.PopupButtons);
        Press(KeyCode.Escape);
        // A second back key at the main menu asks through the plugin's popup, with YES and NO
        // buttons.
        Assert.Equal(new[] { "YES", "NO" }, PluginManager.PopupButtons);
    }

    [Fact]
    public void TheSettingsShowTheSocialRewardsOnOfferAndTheRatingDialogOfThePluginIsLogged()
    {
        // Enables both social rewards and marks the follow as already done.
        PluginManager.EnabledFunctionalities.UnionWith(new[] { PMFunctionality.FacebookBribe, PMFunctionality.TwitterBribe });
        PluginManager.TwitterFollowed = true;
        StartGame();
        Press(KeyCode.Menu);
        EngineHost.RunSeconds(1f);

        // The like is still to earn; the follow is done.
        Assert.NotNull(GameObject.Find("Settings/SocialRewards/FacebookLike/LikeReward"));
        Assert.Null(GameObject.Find("Settings/SocialRewards/TwitterFollow/FollowReward"));
        PluginManager.OpenRateThisApp();
        Assert.Contains("[Analytics] MAIN_MENU_RATE_ME", Log.ToString());
    }

    [Fact]
    public void GraphicsQualityFollowsTheDeviceModelTheMemoryAndTheScreen()
    {
        // On this device model, start-up picks quality level 0, a far clip plane of 1200, 30
        // frames a second and the HD atlas. One frame is enough.
        SystemInfo.deviceModel = "iPad4,1";
        Scenes.RegisterAll();
        EngineHost.Start("loading");
        EngineHost.Frame();

        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(new object[] { 1200f, 30 }, new object[] { Camera.main.farClipPlane, Application.targetFrameRate });
        Assert.Equal("Atlas_hd", UnityEngine.Object.FindObjectOfType<TextureQualityLoader>().materialData[0].material.mainTexture.name);

        // After a reset, the same model with 256 of system memory gets quality level 3 and the SD
        // atlas.
        EngineHost.Reset();
        SystemInfo.systemMemorySize = 256;
        Scenes.RegisterAll();
        EngineHost.Start("loading");
        EngineHost.Frame();
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal("Atlas_sd", UnityEngine.Object.FindObjectOfType<TextureQualityLoader>().materialData[0].material.mainTexture.name);
    }

    [Fact]
    public void TheGameServerTakesAGhostRunAndGivesTheCarSettings()
    {
        // A unique temporary folder serves as the server's files. car1's settings set maxPower to
        // 210, and there is no file for car2.
        string folder = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "AdManager", "CarSettings"));
        File.WriteAllText(Path.Combine(folder, "AdManager", "CarSettings", "car1.txt"), "Drivetrain.maxPower = 210\n");
        // The server's base address reaches the game through this environment variable.
        Environment.SetEnvironmentVariable("GAME_SERVER_BASE", GameServer.Server.Start(folder));
        try
        {
            StartGame(menuSkipDone: false);
            EngineHost.RunFrames(10);
            Car car = UnityEngine.Object.FindObjectOfType<Car>();
            // The uploaded ghost run is saved under uploads, with a file name that ends in
            // ghost.txt.
            CyroRex.ServerConnect.SaveOnServer("ghost frames", "ghost.txt");
            var answers = new List<string>();
            SettingsLoader.LoadCarWWW("car1", answers.Add);
            SettingsLoader.LoadCarWWW("car2", answers.Add);
            EngineHost.RunFrames(3);
            SettingsLoader.LoadCar("car1", false);

            Assert.Equal("ghost frames", File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "uploads"), "*ghost.txt").Single()));
            // car1 loads with a null answer. The missing car2 answers with the not-found text.
            Assert.Equal(new[] { null, "CAR SETTING\nNOT FOUND" }, answers);
            // LoadCar applied car1's setting to the car's drivetrain.
            Assert.Equal(210f, car.GetComponent<Drivetrain>().maxPower);
        }
        finally
        {
            // Clears the variable, stops the server and deletes the folder even when an assert
            // fails, so later tests start without them.
            Environment.SetEnvironmentVariable("GAME_SERVER_BASE", null);
            GameServer.Server.Stop();
            Directory.Delete(folder, true);
        }
    }
}
