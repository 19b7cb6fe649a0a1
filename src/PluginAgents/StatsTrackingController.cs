/*
 * Turns gameplay, menu, ad, purchase and social events into analytics events sent through
 * PluginManager.LogEvent. Init subscribes to the long-lived managers. Each GameManager
 * initialization rebuilds levelData, the shared parameter set for level events, and subscribes to
 * that GameManager's start, finish, restart and level-loaded events. currentLevelData follows one
 * level across restarts and rewinds: it is created when a different level loads and is cleared on
 * any scene load. At that point an unfinished level is reported as skipped, together with the
 * quarter of the route the player reached.
 */
using System;
using System.Collections.Generic;
using ParkingGame.Scoring;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using Settings;
using ParkingGame.GameConfiguration;
using UnityEngine;
using ParkingGame.Waypoints;

namespace PluginAgents
{
    public class StatsTrackingController
    {
        /// <summary>
        /// Member names are the event names that get sent, and several are joined with a suffix
        /// such as a game mode, ad variant or product id, so renaming a member changes the logged
        /// name.
        /// </summary>
        public enum ActivityEvent
        {
            STARTED = 0,
            RESTARTED,
            CRASHED,
            FINISHED,
            RESTART_GAME_MODE_OPENED,
            VIDEO_AD_UNLOCK,
            VIDEO_AD_CRASH,
            VIDEO_AD_SKIP_LEVEL,
            VIDEO_AD_REQUESTED,
            VIDEO_AD_SUCCESS,
            VIDEO_AD_FAIL,
            VIDEO_AD_CANCEL,
            STORE_POPUP_OPENED,
            PURCHASE_STARTED,
            PURCHASE_FINISHED,
            MORE_GAMES,
            VIDEO_AD_CONTINUE,
            PLAY_BUTTON,
			
			UNLOCK_FOR_FREE_LEVEL,
            MAIN_MENU_OPTIONS,
            MAIN_MENU_SHARE,
            END_SCREEN_SHARE_LEVEL,
            MAIN_MENU_STORE,
            END_SCREEN_STORE_LEVEL,
            MAIN_MENU_RATE_ME,
            END_SCREEN_RATE_ME_LEVEL,
            END_SCREEN_RETRY_LEVEL,
            END_SCREEN_NEXT_LEVEL,
            BACK_TO_MAIN_MENU_SUCCESS_LEVEL,
            BACK_TO_MAIN_MENU_FAIL_LEVEL,
            END_SCREEN_MORE_GAMES_LEVEL,
            PLAY_BUTTON_FIRST_LAUNCH,
            TRIES_FINISHED_LEVEL,
            TRIES_SKIPPED_LEVEL,
            REWINDS_USED_LEVEL,
            FAILED_IN_FIRST_QUARTER_LEVEL,
            FAILED_IN_SECOND_QUARTER_LEVEL,
            FAILED_IN_THIRD_QUARTER_LEVEL,
            FAILED_IN_FOURTH_QUARTER_LEVEL
        }

        /// <summary>
        /// Tracks one level from its load until it is left. wasFinished stops the tries and rewinds
        /// totals from being sent twice and also suppresses the skipped report.
        /// </summary>
        public class CurrentLevelData {
            public GameMode gameMode = (GameMode)(-1);
            public string levelName = null;
            public bool wasFinished = false;
            public int restartCounter = 0;
            public int rewindCounter = 0;
        }

        /// <summary>
        /// Created on first access through Instance, but nothing is tracked until Init has been
        /// called on it.
        /// </summary>
        private static StatsTrackingController instance = null;

        public static StatsTrackingController Instance {
            get {
                if(instance == null) {
                    instance = new StatsTrackingController();   
                }

                return instance;
            }
        }

        /// <summary>
        /// Each constant must equal the name of the MenuWindow it is compared with, or the matching
        /// events never fire. gameModeMenuName is also used as the game-mode key in levelData.
        /// </summary>
        private const string levelsMenuName = "Levels";
        private const string endGameMenuName = "EndGameMenu";
        private const string settingsMenuName = "Settings";
        private const string storeMenuName = "Shop";
        private const string gameModeMenuName = "GameMode";

        /// <summary>
        /// Null whenever no level is being followed, which is before the first level load and after
        /// every scene load.
        /// </summary>
        private CurrentLevelData currentLevelData = null;
        /// <summary>
        /// Shared parameters for level events, rebuilt on each GameManager initialization and null
        /// until the first one.
        /// </summary>
        private Dictionary<string, string> levelData = null;

        /// <summary>
        /// Call once: each call adds another subscription to every event, so a second call would
        /// log each event twice. VideoAdCycleStarted gets two handlers, one for the crash-ad event
        /// and one for the request event.
        /// </summary>
        public void Init()
        {
            GameManager.InstanceInit += new System.Action (HandleGameManagerInstanceInit);
            MenuManager.Instance.MenuOpened += new System.Action<MenuWindow>(HandleMenuOpened);
            MenuManager.Instance.MenuOpen += new Action<MenuWindow>(HandleMenuOpen);
            VideoAdRequest.VideoAdCycleStarted += new System.Action<VideoAdRequest.VideoAdVariant> (HandleVideoAdCycleStarted);
            LevelScoreDataManager.Instance.LevelUnlocked += new System.Action<GameMode,GameDifficulty,VehicleType,int> (HandleLevelUnlocked);
            IAP.StoreManager.Instance.InAppPurchuaseSuccess += new System.Action<string> (HandleInAppPurchuaseSuccess);
            IAP.StoreManager.Instance.InAppPurchuaseStarted += new System.Action<string> (HandleInAppPurchuaseStarted);
            IAP.StoreManager.Instance.InAppPurchuaseStoreKitStarted += new System.Action<string> (HandleInAppPurchuaseStoreKitStarted);
            AdManager.MoreGamesOpen += new System.Action (HandleMoreGamesOpen);
            VideoAdRequest.VideoAdCycleStarted += new Action<VideoAdRequest.VideoAdVariant>(VideoAdRequestEvent);
            VideoAdRequest.VideoAdCycleCompleted += new Action<VideoAdRequest.VideoAdVariant>(VideoAdSuccessEvent);
            VideoAdRequest.VideoAdCycleCanceled += new Action<VideoAdRequest.VideoAdVariant>(VideoAdCanceledEvent);
            VideoAdRequest.VideoAdCycleFailed += new Action<VideoAdRequest.VideoAdVariant>(VideoAdFailedEvent);
            GameSettings.Instance.levelSettings.GameModeChanged += new Action<GameMode>(HandleGameModeChanged);
            SocialAgent.OpeningSharePanel += new System.Action (HandleOpeningSharePanel);
            SocialAgent.OpeningRateThisApp += new System.Action (HandleOpeningRateThisApp);

            UnitySceneManager.LoadSceneStarted += new System.Action<string> (HandleLoadSceneStarted);
        }

        private void HandleLoadSceneStarted(string sceneName)
        {
            // Leaving the game scene for the menu reports success only from the end screen after a
            // completed level. Any other state, including quitting mid-level, counts as a fail.
            // Level numbers are sent one-based.
            if(UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName)
                && sceneName == UnitySceneManager.MenuSceneName) {
                if(GameManager.Instance.GameState == GameState.EndGameScreen &&
                    GameManager.Instance.GameResult == GameResult.Completed) {
                    //back to main menu - completed
                    var eventName = ActivityEvent.BACK_TO_MAIN_MENU_SUCCESS_LEVEL;
                    var parameters = new Dictionary<string, string>();
                    parameters.Add("LevelNumber", (GameManager.Instance.LevelIndex + 1).ToString());
                    LogEvent(eventName, parameters);
                }
                else {
                    //back to main menu - fail
                    var eventName = ActivityEvent.BACK_TO_MAIN_MENU_FAIL_LEVEL;
                    var parameters = new Dictionary<string, string>();
                    parameters.Add("LevelNumber", (GameManager.Instance.LevelIndex + 1).ToString());
                    LogEvent(eventName, parameters);
                }
            }

            // Every scene load ends the followed level. If that level was never finished, the skip
            // with its restart count and the quarter it failed in are logged before the data is
            // cleared.
            if(currentLevelData != null) {
                if(!currentLevelData.wasFinished) {
                    //send fail finish data (we lost)
                    var eventName = ActivityEvent.TRIES_SKIPPED_LEVEL;
                    var parameters = new Dictionary<string, string>();
                    parameters.Add("LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString());
                    parameters.Add("TriesCount", currentLevelData.restartCounter.ToString());
                    LogEvent(eventName, parameters);
                    LogLevelFailProgress();
                }

                currentLevelData = null;
            }
        }

        private void HandleOpeningRateThisApp()
        {
            // Both calls run, but each checks its own scene, so the player's location decides
            // whether the main-menu or the end-screen variant is logged.
            MainMenuActivity(ActivityEvent.MAIN_MENU_RATE_ME);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_RATE_ME_LEVEL);
        }

        private void HandleOpeningSharePanel()
        {
            MainMenuActivity(ActivityEvent.MAIN_MENU_SHARE);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_SHARE_LEVEL);
        }

        void MainMenuActivity(ActivityEvent eventNameMainMenu)
        {
            if(UnitySceneManager.CurrentSceneEquals (UnitySceneManager.MenuSceneName)) {
                LogEvent (eventNameMainMenu);
            }
        }

        /// <summary>
        /// Logs only while the game scene shows the end game menu, adding the one-based level
        /// index; anywhere else it does nothing.
        /// </summary>
        void EndScreenActivityWithLevel(ActivityEvent eventNameEndScreen)
        {
            if(UnitySceneManager.CurrentSceneEquals (UnitySceneManager.GameSceneName) &&
                MenuManager.Instance.CurrentMenu != null &&
                MenuManager.Instance.CurrentMenu.name == endGameMenuName &&
                GameManager.Instance != null) {
                var eventName = eventNameEndScreen;
                var parameters = new Dictionary<string, string> ();
                parameters.Add ("LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString());
                LogEvent(eventName, parameters);
            }
        }

		void HandleMenuOpen (MenuWindow menuWindow)
		{
			// When the unlock window opens, CurrentMenu decides the event: the levels menu gives
			// VIDEO_AD_UNLOCK and the end game menu gives VIDEO_AD_SKIP_LEVEL.
			if (MenuManager.Instance.CurrentMenu != null && UnlockLevel.Instance != null && menuWindow.name == UnlockLevel.Instance.menuName) {
				if (MenuManager.Instance.CurrentMenu.name == levelsMenuName) {
					var eventName = ActivityEvent.VIDEO_AD_UNLOCK;
					var parameters = new Dictionary<string, string> ();
					parameters.Add ("LevelID", UnlockLevel.Instance.LevelID.ToString ());
					LogEvent (eventName, parameters);
				} else if (MenuManager.Instance.CurrentMenu.name == endGameMenuName) {
					var eventName = ActivityEvent.VIDEO_AD_SKIP_LEVEL;
					var parameters = new Dictionary<string, string> ();
					parameters.Add ("LevelID", UnlockLevel.Instance.LevelID.ToString ());
					LogEvent(eventName, parameters);
				}
			}

			if (UnitySceneManager.CurrentSceneEquals (UnitySceneManager.MenuSceneName)) {
				if (menuWindow.name == settingsMenuName) {
					LogEvent (ActivityEvent.MAIN_MENU_OPTIONS);
				}
				else if (menuWindow.name == storeMenuName) {
					LogEvent (ActivityEvent.MAIN_MENU_STORE);
				}
			}
			else if (UnitySceneManager.CurrentSceneEquals (UnitySceneManager.GameSceneName) ) {
				// In the game scene, the store counts as opened from the end screen only when the
				// last window in WindowsCycle is the end game menu. The Count check keeps the
				// index from going below zero.
				if (menuWindow.name == storeMenuName &&
					MenuManager.Instance.WindowsCycle.Count > 0 &&
					MenuManager.Instance.WindowsCycle [MenuManager.Instance.WindowsCycle.Count - 1].name == endGameMenuName) {
					//end game store open
					var eventName = ActivityEvent.END_SCREEN_STORE_LEVEL;
					var parameters = new Dictionary<string, string> ();
					parameters.Add ("LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString());
					LogEvent (eventName, parameters);
				}
			}
		}

        private void HandleGameModeChanged(GameMode gameMode)
        {
            if(UnitySceneManager.CurrentSceneEquals (UnitySceneManager.MenuSceneName)) {
                // A mode change counts as a play-button press only when the menu stack holds one
                // open window, or two with the current one still opening. Other mode changes in
                // the menu scene are not logged.
                if (((MenuManager.Instance.WindowsInCycle == 1 && MenuManager.Instance.CurrentMenu.CurrentMenuState == MenuWindow.MenuState.Open) ||
                    (MenuManager.Instance.WindowsInCycle == 2 && MenuManager.Instance.CurrentMenu.CurrentMenuState == MenuWindow.MenuState.Opening))) {
                    // Adding a string to an enum member concatenates the member's name, so a mode
                    // named Classic would give PLAY_BUTTON_CLASSIC.
                    var eventName = ActivityEvent.PLAY_BUTTON + "_" + gameMode.ToString().ToUpper();
                    LogEvent(eventName);

                    var pref = PrefNamesInt.FirstModeSelectLogged;
                    // The first-launch variant is logged while the remote pref reads 0, then the
                    // pref is set to 1 so later selections skip it.
                    if (RemotePrefsAgent.GetInt(pref.ToString()) == 0) {
                        eventName = ActivityEvent.PLAY_BUTTON_FIRST_LAUNCH + "_" + gameMode.ToString().ToUpper();
                        LogEvent(eventName);
                        RemotePrefsAgent.SetInt(PrefNamesInt.FirstModeSelectLogged.ToString(), 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// The four ad-cycle handlers log the event name with the ad variant appended, plus the
        /// current menu context.
        /// </summary>
        private void VideoAdFailedEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            var parameters = CreateEventMenuContext ();
            var eventName = ActivityEvent.VIDEO_AD_FAIL + "_" + videoAdVariant.ToString ();
            LogEvent (eventName, parameters);
        }
        
        private void VideoAdCanceledEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            var parameters = CreateEventMenuContext ();
            var eventName = ActivityEvent.VIDEO_AD_CANCEL + "_" + videoAdVariant.ToString ();
            LogEvent (eventName, parameters);
        }
        
        private void VideoAdSuccessEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            var parameters = CreateEventMenuContext ();
            var eventName = ActivityEvent.VIDEO_AD_SUCCESS + "_" + videoAdVariant.ToString ();
            LogEvent (eventName, parameters);
        }
        
        private void VideoAdRequestEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            var parameters = CreateEventMenuContext ();
            var eventName = ActivityEvent.VIDEO_AD_REQUESTED + "_" + videoAdVariant.ToString ();
            LogEvent (eventName, parameters);
            // A request of the crash variant also logs VIDEO_AD_CONTINUE with the level
            // parameters.
            if (videoAdVariant == VideoAdRequest.VideoAdVariant.CRASH && GameManager.Instance != null) {
                LogEvent (ActivityEvent.VIDEO_AD_CONTINUE, this.levelData);
            }
        }
        
        private void HandleMoreGamesOpen()
        {
            // Sends the current menu name under this key, or an empty string when no menu is open.
            // The end-screen check then logs MORE_GAMES again with the level index if the end game
            // menu is showing.
            const string key = "menu";

            var window = MenuManager.Instance.CurrentMenu;
            var menuName = "";
            if (window != null) {
                menuName = window.name;
            }

            var parameters = new Dictionary<string, string> {
                {key, menuName}
            };
            LogEvent (ActivityEvent.MORE_GAMES, parameters);
            EndScreenActivityWithLevel (ActivityEvent.MORE_GAMES);
        }

        /// <summary>
        /// The StoreKit start is logged as PURCHASE_STARTED and the InAppPurchuaseStarted event as
        /// STORE_POPUP_OPENED, each with the product name as a suffix.
        /// </summary>
        private void HandleInAppPurchuaseStoreKitStarted(string iapName)
        {
            LogEvent (ActivityEvent.PURCHASE_STARTED + "_" + iapName, CreateEventMenuContext ());
        }

        private void HandleInAppPurchuaseStarted(string iapName)
        {
            LogEvent (ActivityEvent.STORE_POPUP_OPENED + "_" + iapName, CreateEventMenuContext ());
        }

        private void HandleInAppPurchuaseSuccess(string iapName)
        {
            LogEvent (ActivityEvent.PURCHASE_FINISHED + "_" + iapName, CreateEventMenuContext ());
        }

        /// <summary>
        /// Builds the MenuWindow parameter from scene and menu state. For example, a scene named
        /// Game_Low with menu EndGameMenu and popup Shop gives Game_EndGameMenu_Popup_Shop, and
        /// with neither a menu nor a popup the value ends in _NONE.
        /// </summary>
        Dictionary<string, string> CreateEventMenuContext ()
        {
            var parameters = new Dictionary<string, string> ();
            string menuWindow = string.Empty;
            if (MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentPopupMenu != null) {
                menuWindow = MenuManager.Instance.CurrentMenu.name + "_Popup_" + MenuManager.Instance.CurrentPopupMenu.name;
            } else if (MenuManager.Instance.CurrentMenu != null) {
                menuWindow = MenuManager.Instance.CurrentMenu.name;
            } else if (MenuManager.Instance.CurrentPopupMenu != null) {
                menuWindow = "Popup_" + MenuManager.Instance.CurrentPopupMenu.name;
            } else {
                menuWindow = "NONE";
            }
			// Removing _Low lets scenes that differ only by that suffix report under one name.
			parameters ["MenuWindow"] = UnitySceneManager.CurrentSceneName.Replace ("_Low", string.Empty) + "_" + menuWindow;
            return parameters;
        }

        /// <summary>
        /// The arguments are ignored: the current menu alone chooses between the unlock and skip
        /// events, and both are sent with levelData.
        /// </summary>
        private void HandleLevelUnlocked (GameMode arg1, GameDifficulty arg2, VehicleType arg3, int arg4)
        {
            var currMenu = MenuManager.Instance.CurrentMenu;
            if (currMenu != null) {
                if (currMenu.name == levelsMenuName) {
                    LogEvent (ActivityEvent.VIDEO_AD_UNLOCK, this.levelData);
                } else if (currMenu.name == endGameMenuName) {
                    LogEvent (ActivityEvent.VIDEO_AD_SKIP_LEVEL, this.levelData);
                }
            }
        }

        private void HandleVideoAdCycleStarted (VideoAdRequest.VideoAdVariant obj)
        {
            // Only a video ad that starts while the game is checking for a continue counts as a
            // crash ad.
            if (GameManager.Instance != null && GameManager.Instance.GameState == GameState.CheckingContinue) {
                LogEvent (ActivityEvent.VIDEO_AD_CRASH, levelData);
            }
        }

        private void HandleMenuOpened (MenuWindow menuName)
        {
            // Opening the game mode menu inside the game scene is logged as the restart-mode
            // event.
            if (menuName.name == gameModeMenuName && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName)) { 
                LogEvent (ActivityEvent.RESTART_GAME_MODE_OPENED, levelData);
            }
        }

        private void HandleGameManagerInstanceInit()
        {
            //calculate absolute level number
            var gameModes = GameConfigDataManager.Instance.Config.GameModeOrder;
            //we calculate the overall count of levels on all gamemodes
            var completedLevelCounter = 0;
            // Adds up the level counts of the modes ordered before the current one. If the current
            // mode is not in GameModeOrder, every mode is counted.
            for(int i = 0; i < gameModes.Length; i++) { 
                if(gameModes[i] == GameSettings.Instance.levelSettings.GameMode) {
                    break;
                }

                var levelnamesAll = LevelDataManager.Instance.GetLevelList(gameModes[i]);
                if(levelnamesAll != null) {
                    completedLevelCounter += levelnamesAll.Length;    
                }
            }

            //calculate number of the level on this gm
            var levelDesignation = GameSettings.Instance.levelSettings.LevelName.Replace("level", string.Empty);
            int lvlIndex = 0;
            var levelNumber = levelDesignation;
            // Example: the first mode has 20 levels and the current level of the second mode is
            // level5. Removing "level" leaves "5", which parses, so Level is 25. A name that does
            // not parse after the removal is sent whole.
            if(int.TryParse(levelDesignation, out lvlIndex)) {
                levelNumber = (completedLevelCounter + lvlIndex).ToString();
            }
            else {
                levelNumber = GameSettings.Instance.levelSettings.LevelName;
            }

            //track level number instead of level name
            levelData = new Dictionary<string, string>{
                {gameModeMenuName, GameSettings.Instance.levelSettings.GameMode.ToString() },
                {"GameDifficulty", GameSettings.Instance.levelSettings.GameDifficulty.ToString() },
                {"Vehicle", GameSettings.Instance.levelSettings.VehicleType.ToString() },
                {"Level", levelNumber },
                {"GameMode_Level", GameSettings.Instance.levelSettings.GameMode.ToString() + "_" + GameSettings.Instance.levelSettings.LevelName },
            };

            // Subscribing here rather than in Init attaches the game handlers to the GameManager
            // instance that has just initialized.
            GameManager.Instance.GameStarted += new System.Action (HandleGameStarted);
            GameManager.Instance.GameFinished += new System.Action (HandleGameFinished);
            GameManager.Instance.GameRestart += new System.Action (HandleGameRestart);
            GameManager.Instance.LevelLoaded += new System.Action (HandleLevelLoaded);
            GameStateRecorder.Instance.StateChanged += new System.Action<GameStateRecorder.RecorderState> (HandleRecorderStateChanged);
        }

        private void HandleRecorderStateChanged (GameStateRecorder.RecorderState recordingState)
        {
            // Each change into the rewinding state counts one rewind for the followed level.
            if (recordingState == GameStateRecorder.RecorderState.Rewinding) {
                if (currentLevelData != null) {
                    currentLevelData.rewindCounter++;
                }
            }
        }

        private void HandleLevelLoaded()
        {
            // If the same level and mode are loaded again, the counters are kept and the method
            // returns early.
            if(currentLevelData != null) {
                Debug.Log("Curr lvl Data = " + currentLevelData.levelName + ", " + currentLevelData.gameMode);
                // A loaded level that differs by name or mode ends the followed one. An unfinished
                // level is reported as skipped, with its restarts plus one sent as tries.
                if(currentLevelData.levelName != GameSettings.Instance.levelSettings.LevelName ||
                    currentLevelData.gameMode != GameSettings.Instance.levelSettings.GameMode) {
                    if(!currentLevelData.wasFinished) {
                    //send fail finish data (we lost)
                    var eventName = ActivityEvent.TRIES_SKIPPED_LEVEL;
                    var parameters = new Dictionary<string, string>();
                    parameters.Add("LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString());
                    parameters.Add("triesCount", (currentLevelData.restartCounter + 1).ToString());
                    LogEvent(eventName, parameters);
                    LogLevelFailProgress();
                    }
                }
                else {
                    //game manager was reinitialized.
                    return;
                }
            }

            //started new level
            currentLevelData = new CurrentLevelData();
            currentLevelData.levelName = GameSettings.Instance.levelSettings.LevelName;
            currentLevelData.gameMode = GameSettings.Instance.levelSettings.GameMode;
            // A level that already has stars starts as finished, so no tries, rewinds or skip
            // totals are sent for it.
            currentLevelData.wasFinished = GameManager.Instance.CurrentScoreData.StarCount > 0;
        }

        private void HandleGameRestart()
        {
            // A restart logs the generic event, logs the end-screen retry when the end game menu
            // is showing, and counts one more try.
            LogEvent (ActivityEvent.RESTARTED, this.levelData);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_RETRY_LEVEL);
            if (currentLevelData != null) {
                currentLevelData.restartCounter++;
            }       
        }

        private void HandleGameStarted()
        {
            LogEvent (ActivityEvent.STARTED, this.levelData);
        }

        private void HandleGameFinished ()
        {
            // Any result other than Failed is logged as FINISHED, but only Completed counts toward
            // the totals below.
            if (GameManager.Instance.GameResult == GameResult.Failed) {
                LogEvent (ActivityEvent.CRASHED, this.levelData);
                LogLevelFailProgress ();
            } else {
                LogEvent (ActivityEvent.FINISHED, this.levelData);
            }

            // Sent once per followed level: wasFinished is set first, so later completions of the
            // same level skip this block.
            if (currentLevelData != null && !currentLevelData.wasFinished && GameManager.Instance.GameResult == GameResult.Completed) {
                //send finish count
                currentLevelData.wasFinished = true;
                var eventName = ActivityEvent.TRIES_FINISHED_LEVEL;
                var parameters = new Dictionary<string, string>();
                parameters.Add("LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString());
                parameters.Add("triesCount", currentLevelData.restartCounter.ToString());
                LogEvent(eventName, parameters);

                //send rewind count
                eventName = ActivityEvent.REWINDS_USED_LEVEL;
                parameters = new Dictionary<string, string>();
                parameters.Add("LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString());
                parameters.Add("rewindCount", currentLevelData.rewindCounter.ToString());
                LogEvent(eventName, parameters);
            }
        }

        //log event - level fail progress
        private void LogLevelFailProgress() {
            // The Count check avoids dividing by zero; without waypoints nothing is logged.
            if(WaypointManager.Instance != null && WaypointManager.Instance.Count > 0) {
                //get activeWaypointIndex / waypointCount
                float progress = (float)WaypointManager.Instance.ActiveWaypointIndex / (float)WaypointManager.Instance.Count;
                ActivityEvent progressEvent;
                
                //check in between
                //first 1/4-> 0 <= X <= 0.25; 
                if(progress <= 0.25f) {
                    progressEvent = ActivityEvent.FAILED_IN_FIRST_QUARTER_LEVEL;
                }
                //second 1/4-> 0.25 < X <= 0.50;
                else if(progress <= 0.50f) {
                    progressEvent = ActivityEvent.FAILED_IN_SECOND_QUARTER_LEVEL;
                }
                //third 1/4-> 0.50 < X <= 0.75;
                else if(progress <= 0.75f) {
                    progressEvent = ActivityEvent.FAILED_IN_THIRD_QUARTER_LEVEL;
                }
                //last 1/4 -> 0.75 < X <= 1
                else {
                    progressEvent = ActivityEvent.FAILED_IN_FOURTH_QUARTER_LEVEL;
                }

                var parameters = new Dictionary<string, string>();
                parameters.Add("LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString());
                LogEvent(progressEvent, parameters);
            }
        }

        /// <summary>
        /// Every overload ends in PluginManager.LogEvent. The enum overloads send the member name
        /// as the event name.
        /// </summary>
        private void LogEvent(ActivityEvent activityEvent)
        {
            LogEvent (activityEvent.ToString ());
        }

        private void LogEvent(string activityEventName)
        {
            PluginManager.LogEvent(activityEventName);
        }

        private void LogEvent(ActivityEvent activityEvent, Dictionary<string, string> parameters)
        {
            LogEvent(activityEvent.ToString(), parameters);
        }

        private void LogEvent(string activityEvent, Dictionary<string, string> parameters)
        {
            PluginManager.LogEvent(activityEvent.ToString(), parameters);
        }
    }
}
