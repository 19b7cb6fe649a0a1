/*
 * Pauses the level when the menu named like this GameObject opens, and after it closes resumes
 * play through a countdown unless the level was already paused. Countdown handlers are attached
 * for a single resume and removed when it finishes or is canceled.
 */
using ParkingGame;
using ParkingGame.Gameplay;
using UnityEngine;

public class GameplayPausingMenu : MonoBehaviour
{
	private string menuName;

	public bool pauseStateBeforeMenuOpen;

	private bool applicationBeingPaused;

	private void Start()
	{
		menuName = base.gameObject.name;
		MenuManager.Instance.MenuOpen += HandleMenuManagerInstanceMenuOpen;
		MenuManager.Instance.MenuClose += HandleMenuManagerInstanceMenuClose;
	}

	private void OnDestroy()
	{
		MenuManager.Instance.MenuOpen -= HandleMenuManagerInstanceMenuOpen;
		MenuManager.Instance.MenuClose -= HandleMenuManagerInstanceMenuClose;
	}

	protected virtual void HandleMenuManagerInstanceMenuOpen(MenuWindow obj)
	{
		// Skips other menus, nested windows, the end-game screen, and opens while a prior pause is
		// still recorded.
		if (pauseStateBeforeMenuOpen || !(obj.name == menuName) || MenuManager.Instance.WindowsInCycle != 0 || GameManager.Instance.GameState == GameState.EndGameScreen)
		{
			return;
		}
		// A pause from a running countdown is not treated as prior, so closing restarts the
		// countdown.
		if (GameManager.Instance.IsPaused && !MessageManager.Instance.CountDownRunning)
		{
			pauseStateBeforeMenuOpen = true;
		}
		MessageManager.Instance.StopCountDown();
		GameManager.Instance.PauseLevel(true);
	}

	protected virtual void HandleMenuManagerInstanceMenuClose(MenuWindow obj)
	{
		if (GameManager.Instance != null && GameManager.Instance.GameState != GameState.EndGameScreen && MenuManager.Instance.WindowsInCycle == 0 && GameManager.Instance.IsPaused && obj.name == menuName)
		{
			if (!pauseStateBeforeMenuOpen)
			{
				MessageManager.Instance.CountdownFinished += HandleCountdownOver;
				MessageManager.Instance.CountdownCanceled += HandleCountdownOver;
				MessageManager.Instance.PlayCountDown();
			}
			pauseStateBeforeMenuOpen = false;
		}
	}

	private void HandleCountdownOver()
	{
		// Either event ends the countdown, so both are detached and the level unpauses on finish
		// or cancel alike.
		MessageManager.Instance.CountdownFinished -= HandleCountdownOver;
		MessageManager.Instance.CountdownCanceled -= HandleCountdownOver;
		GameManager.Instance.PauseLevel(false);
	}
}
