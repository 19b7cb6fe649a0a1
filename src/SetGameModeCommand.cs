using UnityEngine;

/// <summary>
/// A button of the game-mode menu: sets the mode and difficulty it stands for, then opens the
/// named menu (the mission list) when one is given.
/// </summary>
public class SetGameModeCommand : ButtonCommand {

	public GameMode gameMode;
	public GameDifficulty gameDifficulty;
	public string menuName = "Levels";

	protected override void HandlePressed(Button button) {
		base.HandlePressed(button);
		Settings.GameSettings.Instance.levelSettings.GameMode = gameMode;
		Settings.GameSettings.Instance.levelSettings.GameDifficulty = gameDifficulty;
		if (!string.IsNullOrEmpty(menuName))
			MenuManager.Instance.OpenMenu(menuName);
	}
}
