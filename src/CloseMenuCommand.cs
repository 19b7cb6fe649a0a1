using UnityEngine;

/// <summary>
/// Closes the named menu when its button is tapped.
/// </summary>
public class CloseMenuCommand : ButtonCommand {

	public string menuName;

	protected override void HandlePressed(Button button) {
		base.HandlePressed(button);
		MenuManager.Instance.CloseMenu(menuName);
	}
}
