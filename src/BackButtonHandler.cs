/*
 * Routes the device back key (Escape) and menu key to menus, scene loads and an exit confirmation
 * popup. Update polls both keys every frame. HandleBackButton walks a priority chain: running
 * video ad, shown interstitial, rewind, continue check, open popup, window cycle, then game state.
 * It returns at the first case that acts. Video ad cycle events, subscribed in Start and removed
 * in OnDestroy, drive the videoAdsIsRuning flag that gates both keys. The exit popup listens to
 * PluginManager's button event only while it is shown.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using System.Linq;


public class BackButtonHandler : MonoBehaviour
{
    private readonly string closeGamePopupTitle = "Exit Game";
    private readonly string closeGamePopupText = "Do you want to exit the game?";
    /// <summary>
    /// Only index 0 quits when it matches the clicked value; any other answer resumes the game.
    /// </summary>
    private readonly string[] closeGamePopupButtons = { "YES", "NO" };

    private readonly string pauseMenuName = "PauseMenu";
    private readonly string loadinMenuName = "Loading";
    private readonly string settingsMenuName = "Settings";
    /// <summary>
    /// Popups named here are left open by the back key, which then falls through to the window
    /// cycle and game-state checks.
    /// </summary>
    private readonly string[] ignoredPopups = { "DrivePopup", "UnlockPopup", "BackgroundMenu" };


    /// <summary>
    /// Set when the exit popup is shown and cleared only on a non-quit answer, so repeated back
    /// presses cannot stack popups or add duplicate click subscriptions.
    /// </summary>
    private bool closeGamePopupOpened = false;
    private bool videoAdsIsRuning = false;
    private bool moreGamesClosing = false;

    /// <summary>
    /// Holds -1 when no QualitySelected preference has been saved.
    /// </summary>
    private int qualitystartValue;

    private string actionText = string.Empty;

    private void Awake()
    {
        qualitystartValue = PlayerPrefs.GetInt("QualitySelected", -1);
    }

    private void Start()
    {
        // These events are static, so OnDestroy must remove every subscription or the events would
        // keep calling into a destroyed handler.
        VideoAdRequest.VideoAdCycleStarted += VideoAdRequestEvent;
        VideoAdRequest.VideoAdCycleCompleted += VideoAdSuccessEvent;
        VideoAdRequest.VideoAdCycleCanceled += VideoAdCanceledEvent;
        VideoAdRequest.VideoAdCycleFailed += VideoAdFailedEvent;
    }

    private void OnDestroy()
    {
        VideoAdRequest.VideoAdCycleStarted -= VideoAdRequestEvent;
        VideoAdRequest.VideoAdCycleCompleted -= VideoAdSuccessEvent;
        VideoAdRequest.VideoAdCycleCanceled -= VideoAdCanceledEvent;
        VideoAdRequest.VideoAdCycleFailed -= VideoAdFailedEvent;
    }

    /// <summary>
    /// Escape is the device back key, Menu its menu key.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleBackButton();
        }
        if (Input.GetKeyDown(KeyCode.Menu))
        {
            HandleMenuButton();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Writes preferences out when the app goes to the background, where it may be killed
            // without further callbacks.
            PlayerPrefs.Save();
        }
    }

    private void HandleBackButton()
    {
        if (videoAdsIsRuning)
        {
            actionText = "GO BACK is IGNORED - videoAdsIsRuning";
            return;
        }

        if (PluginManager.IsAdVisible())
        {
            actionText = "GO BACK is IGNORED - interstitial Ad shown";
            return;
        }

        // Rewind takes precedence over every menu: back ends the game through crash handling
        // instead of navigating.
        if (GameStateRecorder.Instance != null &&
            GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
        {
            actionText = "End Rewind";
            CrashHandling.Instance.EndGame();
            return;
        }
        else if (GameManager.Instance != null &&
            GameManager.Instance.GameState == GameState.CheckingContinue &&
            MenuManager.Instance.CurrentPopupMenu != null)
        {
            // While the continue offer is up, back closes that popup and then ends the game.
            actionText = "CheckingContinue -> END GAME ";
            MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentPopupMenu);
            CrashHandling.Instance.EndGame();
            return;
        }
        else if (MenuManager.Instance.CurrentPopupMenu != null && MenuManager.Instance.CurrentPopupMenu.name != pauseMenuName &&
            MenuManager.Instance.CurrentPopupMenu.name != loadinMenuName)
        {
            // Pause, Loading and the ignored popups are not closed here and fall through to the
            // checks below.
            if (!ignoredPopups.Any(x => x == MenuManager.Instance.CurrentPopupMenu.name))
            {
                actionText = "CurrentPopupMenu != pauseMenuName " + MenuManager.Instance.CurrentPopupMenu.name;
                MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentPopupMenu);
                return;
            }
        }

        // Because && binds tighter than ||, this reads as (windows in cycle > 0, not the menu
        // scene, a GameManager exists and not on the end-game screen) or windows in cycle > 1. For
        // example, the menu scene with 2 windows goes back, while with 1 window it falls through.
        if (MenuManager.Instance.WindowsInCycle > 0 && !UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName) &&
        GameManager.Instance != null && GameManager.Instance.GameState != GameState.EndGameScreen
        || MenuManager.Instance.WindowsInCycle > 1)
        {
            // The pause menu is never unwound by GoBack; it is toggled further below instead.
            if (MenuManager.Instance.CurrentMenu.name != pauseMenuName)
            {
                actionText = "GO BACK";

                MenuManager.Instance.GoBack();
                return;
            }
        }


        if (GameManager.Instance != null)
        {
            actionText = "GameManager!=null ";

            MenuManager.Instance.GetMenu(pauseMenuName);

            // During transitional states the key is swallowed entirely.
            if (GameManager.Instance.GameState == GameState.EndGameAnimation ||
                GameManager.Instance.GameState == GameState.LoadingLevel ||
                GameManager.Instance.GameState == GameState.None ||
                GameManager.Instance.GameState == GameState.RestartingLevel)
            {
                actionText += "!!! Ignore Back Button";
                // ignore
                return;
            }
            else if (GameManager.Instance.GameState == GameState.EndGameScreen ||
                GameManager.Instance.GameState == GameState.EndGameStory)
            {
                actionText += "!!! GameState.EndGameScreen";

                // Shows the loading menu first, then leaves for the menu scene.
                MenuManager.Instance.OpenMenu(loadinMenuName, false);
                UnitySceneManager.LoadUnityScene("menu");
            }
            else
            {
                MenuWindow pauseMenu = MenuManager.Instance.GetMenu(pauseMenuName);
                if (pauseMenu != null)
                {
                    // Open or Opening closes the pause menu, and Closed or Closing opens it, so
                    // back toggles pause during play.
                    if (pauseMenu.CurrentMenuState == MenuWindow.MenuState.Open ||
                        pauseMenu.CurrentMenuState == MenuWindow.MenuState.Opening)
                    {
                        actionText += "Close Pause Menu" + pauseMenuName;

                        MenuManager.Instance.CloseMenu(pauseMenuName);
                        return;
                    }
                }
                if (pauseMenu != null)
                {
                    if (pauseMenu.CurrentMenuState == MenuWindow.MenuState.Closed ||
                        pauseMenu.CurrentMenuState == MenuWindow.MenuState.Closing)
                    {
                        actionText += " Cycle:" + MenuManager.Instance.WindowsInCycle +
                        " GameState:"+ (GameManager.Instance == null ? "NULL" : GameManager.Instance.GameState.ToString()) +
                        " GameStateRecorder:" + (GameStateRecorder.Instance == null ? "NULL" : GameStateRecorder.Instance.State.ToString()) +
                        " IsHandlingCrash: " + (CrashHandling.Instance == null ? "NULL" : 
                        CrashHandling.Instance.IsHandlingCrash + " CurrentMenu.name:" + (MenuManager.Instance.CurrentMenu == null ? "NULL" : MenuManager.Instance.CurrentMenu.name) +
                        " CurrentPopupMenu.name:" + (MenuManager.Instance.CurrentPopupMenu == null ? "NULL" : MenuManager.Instance.CurrentPopupMenu.name)
                        );

                        MenuManager.Instance.OpenMenu(pauseMenuName);
                        return;
                    }
                }

                // The exit popup is reached only when there is no pause menu or it is in another
                // state. Nothing happens while the more-games view is showing.
                if (!AMMoreGamesProvider.IsShowed)
                {
                    actionText += "Close Game Popup!";
                    OpenCloseGamePopup();
                    return;
                }
            }
        }
        else
        if (!AMMoreGamesProvider.IsShowed)
        {
            // With no GameManager, back goes straight to the exit confirmation.
            actionText = "ELSE";
            OpenCloseGamePopup();
        }
    }

    private void HandleMenuButton()
    {
        // The menu key acts only in the game and menu scenes and ignores all other scenes.
        if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
        {
            if (!videoAdsIsRuning)
            {
                if (GameStateRecorder.Instance != null &&
                    GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
                {
                    CrashHandling.Instance.EndGame();
                    return;
                }
                else if(GameManager.Instance != null && 
                    GameManager.Instance.GameState == GameState.CheckingContinue &&
                    MenuManager.Instance.CurrentPopupMenu != null)
                {
                    MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentPopupMenu);                    
                    CrashHandling.Instance.EndGame();
                    return;
                }

                // These are the same transitional states the back key ignores.
                if (GameManager.Instance.GameState != GameState.EndGameAnimation &&
                    GameManager.Instance.GameState != GameState.LoadingLevel &&
                    GameManager.Instance.GameState != GameState.None &&
                    GameManager.Instance.GameState != GameState.RestartingLevel)
                {
                    if (GameManager.Instance.GameState == GameState.EndGameScreen || GameManager.Instance.GameState == GameState.EndGameStory)
                    {
                        MenuManager.Instance.OpenMenu(loadinMenuName, false);
                        UnitySceneManager.LoadUnityScene("menu");
                    }
                    else if (MenuManager.Instance.GetMenu(pauseMenuName).CurrentMenuState == MenuWindow.MenuState.Closed)
                    {
                        // Unlike back, the menu key only opens the pause menu, and only once it is
                        // fully Closed; it never closes it.
                        MenuManager.Instance.OpenMenu(pauseMenuName, true);
                    }
                }
            }
        }
        else if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
        {
            // In the menu scene the menu key opens settings.
            MenuManager.Instance.OpenMenu(settingsMenuName, true);
        }
    }

    private void OpenCloseGamePopup()
    {
        if (!closeGamePopupOpened)
        {
            // Subscribes before the popup is shown, so no answer can arrive unheard.
            PluginManager.PopupButtonClickEvent += HandlePluginManagerPopupButtonClickEvent;

            if (GameManager.Instance != null)
            {
                // The level stays paused while the popup is up and is resumed only on a non-quit
                // answer.
                GameManager.Instance.PauseLevel(true);
            }

            PluginManager.ShowPopup(closeGamePopupTitle, closeGamePopupText, closeGamePopupButtons);
            closeGamePopupOpened = true;
        }
    }

    private void HandlePluginManagerPopupButtonClickEvent(string value)
    {
        // Unsubscribes first, so each popup answer is handled once and a later popup can subscribe
        // again cleanly.
        PluginManager.PopupButtonClickEvent -= HandlePluginManagerPopupButtonClickEvent;

        // Saves before a possible Quit, so preferences persist either way.
        PlayerPrefs.Save();

        if (value == closeGamePopupButtons[0])
        {
            Application.Quit();
        }
        else
        {
            closeGamePopupOpened = false;
            if (GameManager.Instance != null)
            {
                GameManager.Instance.PauseLevel(false);
            }
        }
    }

    private void VideoAdFailedEvent(VideoAdRequest.VideoAdVariant obj)
    {
        // Failure, cancel and completion all end the ad cycle and re-enable both keys.
        videoAdsIsRuning = false;
    }

    private void VideoAdCanceledEvent(VideoAdRequest.VideoAdVariant obj)
    {
        videoAdsIsRuning = false;
    }

    private void VideoAdSuccessEvent(VideoAdRequest.VideoAdVariant obj)
    {
        videoAdsIsRuning = false;
    }

    private void VideoAdRequestEvent(VideoAdRequest.VideoAdVariant obj)
    {
        // Blocks both back and menu handling until one of the three ending events arrives.
        videoAdsIsRuning = true;
    }
}
