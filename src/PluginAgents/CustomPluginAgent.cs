/*
 * Runs plugin-driven behaviour for the parking game: the first-start menu skip into a level,
 * cross-promo and rate prompts on the end-game screen, touch cleanup on pause, and a run counter
 * kept in remote prefs. Init subscribes the singleton to plugin, scene and menu events. Loading
 * the menu scene may trigger the one-time direct launch, which picks the first unlocked level
 * matching the garage vehicle and loads the game scene. Opening the end-game menu may, one frame
 * later, show content tied to remotely configured level numbers.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using ParkingGame.GameConfiguration;
using ParkingGame.Scoring;
using ParkingGame.Gameplay;
using Settings;
using ParkingGame.Levels;
using Garage;

namespace PluginAgents
{
    public class CustomPluginAgent
    {
        /// <summary>
        /// Level index for which end-screen content was last handled; it is reset to -1 on each
        /// scene load, so any level then counts as new.
        /// </summary>
        private int lastLevelIndex = -1;
        public static int StartsCount
        {
            get { return RemotePrefsAgent.GetInt(PrefNamesInt.RunsCount.ToString()); }
            private set { RemotePrefsAgent.SetInt(PrefNamesInt.RunsCount.ToString(), value); }
        }

        /// <summary>
        /// Stored as 1 or 0 in remote prefs, so the direct launch is attempted once across sessions
        /// rather than once per run.
        /// </summary>
        public static bool WasDirectLaunchExecuted
        {
            get { return RemotePrefsAgent.GetInt(PrefNamesInt.WasMenuSkipped.ToString()) != 0; }
            set { RemotePrefsAgent.SetInt(PrefNamesInt.WasMenuSkipped.ToString(), value ? 1 : 0); }
        }

        private static readonly CustomPluginAgent instance = new CustomPluginAgent();

        public static void Init()
        {
            instance.init();
        }

        private void init()
        {
            //Subscribe.
            PluginManager.PluginManagerMakePauseEvent += HandlePluginManagerMakePauseEvent;
            PluginManager.BackFromBackgroundEvent += HandleBackFromBackground;
            UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;
            MenuManager.Instance.MenuOpened += HandleMenuOpened;
        }

        public static void TryImmediateLaunch()
        {
            if (!WasDirectLaunchExecuted)
                instance.LoadFirstLevelImmediate();
        }

        private void LoadFirstLevelImmediate()
        {
            bool immediateLoad = PluginManagerUtil.GetRemoteParamBool(RemoteParamName.FIRST_START_MENUS_SKIP, true);
            if (immediateLoad)
            {
                CoroutineHost.HostCoroutine(WaitAndLoadLevel());
            }
            // The flag is set even when the remote parameter disables the skip, so the check is
            // not repeated.
            WasDirectLaunchExecuted = true;
        }

        private IEnumerator WaitAndLoadLevel()
        {
            MenuManager.Instance.OpenMenu("Loading", false);
            yield return new WaitForEndOfFrame();
            // dataList and levelNames are read by the same index i below, so the score at position
            // i is taken to belong to the level name at position i.
            List<LevelScoreData> dataList = LevelScoreDataManager.Instance.LoadModeScores(GameSettings.Instance.levelSettings.GameMode, GameDifficulty.Normal, GameSettings.Instance.levelSettings.VehicleType);
            string[] levelNames = ParkingGame.Levels.LevelDataManager.Instance.GetLevelList(GameSettings.Instance.levelSettings.GameMode);

            string firstAvailableLevelName = null;
            GameModeConfig gmConfig = null;
            ModeLevelConfig modeLevelConfig = null;

            // The empty block only serves to fill gmConfig; a mode with no config leaves it null.
            if (GameConfigDataManager.Instance.Config.ModeConfigs.TryGetValue(GameSettings.Instance.levelSettings.GameMode, out gmConfig))
            {
            }
            for (int i = 0; i < dataList.Count; i++)
            {
                // Picks the first level that is not locked and that uses the vehicle type
                // currently chosen in the garage; a mode with no config picks none.
                if (gmConfig != null && gmConfig.LevelsConfig.TryGetValue(levelNames[i], out modeLevelConfig) && dataList[i].LevelState != LevelState.Locked
                    && modeLevelConfig.VehicleType == GarageConfigDataManager.Instance.Config.CurrentVehicleType)
                {
                    firstAvailableLevelName = levelNames[i];
                    break;
                }
            }

            // When no level matches, no scene is loaded and the loading menu closes again.
            if (!string.IsNullOrEmpty(firstAvailableLevelName))
            {
                GameSettings.Instance.levelSettings.LevelName = firstAvailableLevelName;
                GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Normal;

                AdManager.HideBanner();
                GameSettings.Instance.levelSettings.GameplayType = GameplayType.SinglePlayer;
                UnitySceneManager.LoadUnityScene(UnitySceneManager.GameSceneName);
            }
            else
                MenuManager.Instance.CloseMenu("Loading", false);
            yield return new WaitForEndOfFrame();
        }

        private void HandleLoadSceneFinished(string obj)
        {
            lastLevelIndex = -1;
            if (UnitySceneManager.SceneEquals(obj, UnitySceneManager.MenuSceneName))
                TryImmediateLaunch();
        }

        private void HandleMenuOpened(MenuWindow obj)
        {
            // Only the end-game menu opened with no other windows in the cycle schedules the
            // check, which runs one frame later through CoroutineHost.
            if (obj.name == "EndGameMenu" && MenuManager.Instance.WindowsInCycle == 0)
            {
                CoroutineHost.HostCoroutine(WaitAndTryShowingEndScreenContent());
            }
        }

        private IEnumerator WaitAndTryShowingEndScreenContent()
        {
            yield return new WaitForEndOfFrame();
            TryShowingEndScreenContent();
        }

        private void TryShowingEndScreenContent()
        {

            // Content shows only when ads are allowed, a GameManager exists, the level was won and
            // its index differs from lastLevelIndex, so reopening the end menu for the same level
            // within one scene shows nothing again.
            if (AdManager.ShowAdsCheck()
                && GameManager.Instance != null && GameManager.Instance.LevelIndex != lastLevelIndex && GameManager.Instance.GameResult == GameResult.Success
                )
            {
                lastLevelIndex = GameManager.Instance.LevelIndex;
                ExecuteActionOnLevels("SUCCESS_LEVELS_CROSS_PROMO", PrefNamesInt.WasCrossPromoDisplayed, ShowCrossPromo);

                // The rate popup is gated on a flag read from PlayerPrefs, while the per-level
                // display flags go through RemotePrefsAgent.
                if (PlayerPrefs.GetInt(PrefNamesInt.WasAppRated.ToString()) == 0)
                {
                    ExecuteActionOnLevels("SUCCESS_LEVELS_RATE_POPUP", PrefNamesInt.WasRatePopupDisplayed, ShowRatePopup);
                }
            }
        }

        private void ShowCrossPromo()
        {
            Debug.Log(">>>>Show Cross promo");
            AdManager.ShowCachedFullScreenAdWithVariant(AdManager.FullScreenVariant.CROSS_PROMO.ToString());
        }

        private void ShowRatePopup()
        {
            Debug.Log(">>>>Open Rate Popup");
            MenuManager.Instance.OpenMenu("RatePopup");
        }

        /// <summary>
        /// Runs action when the current level is one of the 1-based level numbers in the remote int
        /// array, at most once per game mode and number. For example, with values [3, 5], finishing
        /// LevelIndex 2 builds the key from the pref name, the mode name and 3; if that pref is 0,
        /// it is set to 1 and action runs, and LevelIndex 4 later matches 5. A null array does
        /// nothing.
        /// </summary>
        private void ExecuteActionOnLevels(string remoteKey, PrefNamesInt prefName, Action action)
        {
            if (action != null)
            {
                Debug.Log(">>>>Action != null");

                {
                    int[] levelValues = PluginManagerUtil.GetRemoteParamIntArray(remoteKey);
                    if (levelValues != null)
                    {
                        for (int i = 0; i < levelValues.Length; i++)
                        {
                            string prefKey = prefName.ToString() + GameSettings.Instance.levelSettings.GameMode.ToString() + levelValues[i].ToString();
                            int prefValue;
                            {
                                prefValue = RemotePrefsAgent.GetInt(prefKey);
                                Debug.Log(">>>> Pref value = " + prefValue + ", need " + levelValues[i] + ", current level index " + GameManager.Instance.LevelIndex);
                                if (
                                    prefValue == 0
                                    && GameManager.Instance.LevelIndex + 1 == levelValues[i])
                                {
                                    RemotePrefsAgent.SetInt(prefKey, 1);
                                    action();
                                }
                            }
                        }
                    }
                }
            }
        }

        #region Event handlers
        private void HandlePluginManagerMakePauseEvent()
        {
            if (DragObserver.Instance != null)
            {
                // On a plugin pause request any active drags are ended, provided a DragObserver
                // exists.
                DragObserver.Instance.EndAllTouches();
            }
        }

        private void HandleBackFromBackground()
        {
            CheckStartsCount();
        }

        /// <summary>
        /// LastActive moves only when a start is counted: a return at 19:00 after 10:00 counts and
        /// sets LastActive to 19:00, while a return at 20:00 after that does not count.
        /// </summary>
        private void CheckStartsCount()
        {
            if (IsNewStart())
            {
                StartsCount++;
                GameSettings.Instance.LastActive = DateTime.Now;
            }
        }

        private bool IsNewStart()
        {
            TimeSpan span = DateTime.Now - GameSettings.Instance.LastActive;
            return (span.TotalHours >= 8); // if more then 8 hours passed since last start - start is new
        }
        #endregion
    }
}
