using UnityEngine;

/// <summary>
/// Opens the named menu when its button is tapped.
/// </summary>
public class OpenMenuCommand : ButtonCommand {

	public string menuName;

	protected override void HandlePressed(Button button) {
		base.HandlePressed(button);
		MenuManager.Instance.OpenMenu(menuName);
	}
}
