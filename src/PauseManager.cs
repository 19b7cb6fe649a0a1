/*
 * Pauses gameplay while the menu named by menuName is open, and resumes it when that menu closes
 * unless the game was already paused before it opened. Start subscribes to menu open, menu close
 * and level-loaded events, and OnDestroy removes them. When the application is paused,
 * OnApplicationPause opens the menu and sets applicationBeingPaused, so the open handler pauses
 * immediately instead of calling PauseLevel(true). Closing the menu during play starts a
 * countdown, and the level unpauses when it finishes or is canceled.
 */
using UnityEngine;
using System.Collections;
using ParkingGame;
using ParkingGame.Gameplay;

public class PauseManager : MonoBehaviour
{
    /// <summary>
    /// True when the game was paused by something other than a countdown at menu open, so closing
    /// the menu leaves it paused; cleared on level load and on each qualifying close.
    /// </summary>
    public bool pauseStateBeforeMenuOpen;

    public string menuName = "PauseMenu";
    /// <summary>
    /// Set just before OnApplicationPause opens the menu and cleared by the open handler once it
    /// has paused immediately.
    /// </summary>
    private bool applicationBeingPaused = false;

    // Use this for initialization
    private void Start()
    {
        MenuManager.Instance.MenuOpen += HandleMenuManagerInstanceMenuOpen;
        MenuManager.Instance.MenuClose += HandleMenuManagerInstanceMenuClose;
        GameManager.Instance.LevelLoaded += HandleLevelLoaded;
    }

    private IEnumerator OnApplicationPause(bool pause)
    {
        // A running countdown counts as unpaused, so pausing the app mid-countdown still opens the
        // menu; end-game states never open it.
        if (GameManager.Instance != null &&
            (!GameManager.Instance.IsPaused || MessageManager.Instance.CountDownRunning) &&
            GameManager.Instance.GameState != GameState.EndGameScreen &&
            GameManager.Instance.GameState != GameState.EndGameAnimation &&
            pause)
        {
            MessageManager.Instance.StopCountDown();
            applicationBeingPaused = true;
            MenuManager.Instance.OpenMenu(menuName, false);
        }

        if (AudioManager.Instance.Pause)
        {
            if (pause)
                AudioListener.volume = 0;
            else
            {
                // On resume, waits three frames before pausing audio again.
                yield return StartCoroutine(Util.WaitForFrames(3));
                if (AudioManager.Instance.Pause)//check again in case the PauseMenu has already deleted the music immediately
                    AudioManager.Instance.PauseImmediate();
            }
        }

        yield return 0;
    }

    private void OnDestroy()
    {
        MenuManager.Instance.MenuOpen -= HandleMenuManagerInstanceMenuOpen;
        MenuManager.Instance.MenuClose -= HandleMenuManagerInstanceMenuClose;
        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
        }
    }

    private void HandleLevelLoaded()
    {
        pauseStateBeforeMenuOpen = false;
    }

    protected virtual void HandleMenuManagerInstanceMenuOpen(MenuWindow obj)
    {
        if (!pauseStateBeforeMenuOpen && obj.name == menuName
            && MenuManager.Instance.WindowsInCycle == 0 && GameManager.Instance.GameState != GameState.EndGameScreen)
        {
            // Paused only by a countdown gives false, so closing the menu will resume play.
            pauseStateBeforeMenuOpen = GameManager.Instance.IsPaused && !MessageManager.Instance.CountDownRunning;

            MessageManager.Instance.StopCountDown();
            if (applicationBeingPaused)
            {
                GameManager.Instance.PauseLevelImmediate();
                applicationBeingPaused = false;
            }
            else
            {
                GameManager.Instance.PauseLevel(true);
            }
        }
    }

    protected virtual void HandleMenuManagerInstanceMenuClose(MenuWindow obj)
    {
        if (GameManager.Instance != null
            && GameManager.Instance.GameState != GameState.EndGameScreen //should not unpause the game itself if we just win/lose the game!
            && MenuManager.Instance.WindowsInCycle == 0
            && GameManager.Instance.IsPaused && obj.name == menuName)
        {
            if (!pauseStateBeforeMenuOpen)
            {
                if (GameManager.Instance.GameState == GameState.Playing)
                {
                    // Both events share one handler, which removes both subscriptions so repeated
                    // closes don't stack handlers.
                    MessageManager.Instance.CountdownFinished += HandleCountdownOver;
                    MessageManager.Instance.CountdownCanceled += HandleCountdownOver;

                    MessageManager.Instance.PlayCountDown();
                }
                else
                {
                    // Outside Playing, unpauses at once with no countdown.
                    GameManager.Instance.PauseLevel(false);
                }
            }
            pauseStateBeforeMenuOpen = false;
        }
    }

    private void HandleCountdownOver()
    {
        MessageManager.Instance.CountdownFinished -= HandleCountdownOver;
        MessageManager.Instance.CountdownCanceled -= HandleCountdownOver;

        GameManager.Instance.PauseLevel(false);
    }
}
