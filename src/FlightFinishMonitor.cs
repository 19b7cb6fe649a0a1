/*
 * Lets the game end only after FinishGameWithSuccess sets its flag. It registers itself with
 * FlightManager in Start and clears the flag on each game restart.
 */
using UnityEngine;
using ParkingGame.Levels;
using ParkingGame.Gameplay;

public class FlightFinishMonitor : GameFinishMonitor
{
	void Start ()
	{
		FlightManager.Instance.finishMonitor = this;
		ParkingGame.Gameplay.GameManager.Instance.GameRestart += HandleGameRestart;
	}

	void HandleGameRestart ()
	{
		endGame = false;
	}

	protected override void OnDestroy ()
	{
		if (GameManager.Instance != null) {
			GameManager.Instance.GameRestart -= HandleGameRestart;
		}
	}

	private bool endGame;
	
	protected override bool CanEndGame ()
	{
		return endGame;
	}

	public void FinishGameWithSuccess ()
	{
		endGame = true;
	}
}
