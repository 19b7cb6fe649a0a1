using UnityEngine;

/// <summary>
/// Loads the level.
/// </summary>
public class LoadLevelCommand : ButtonCommand {

	public string levelName;

	/// <summary>
	/// Handles the pressed event.
	/// </summary>
	/// <param name="button">Button.</param>
	protected override void HandlePressed (Button button)
	{
		// CloseMenu is only called when a menu is open.
		if(MenuManager.Instance.CurrentMenu != null)
			MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentMenu, false);
		
		base.HandlePressed (button);

		// The loading screen opens before the level load starts.
		MenuManager.Instance.OpenMenu("Loading", false);

		ParkingGame.Levels.LevelLoader.LoadLevel(levelName);
	}
}
