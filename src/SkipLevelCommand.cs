using UnityEngine;

/// <summary>
/// The end screen's skip button: opens the UnlockLevel popup for the next mission, which starts
/// once a video has unlocked it.
/// </summary>
public class SkipLevelCommand : ButtonCommand {

	protected override void HandlePressed(Button button) {
		base.HandlePressed(button);
		// UnlockLevel counts missions from 1, so the one after index i is i + 2.
		UnlockLevel.Instance.OpenMenu(ParkingGame.Gameplay.GameManager.Instance.LevelIndex + 2, true);
	}
}
