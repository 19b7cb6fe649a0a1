/*
 * Switch-button command that plays the siren when the button turns on and stops it when it turns
 * off; on game restart it sets the button off.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class ToggleSirenCommand : SwitchButtonCommand
{
	protected override void Awake ()
	{
		base.Awake ();
		GameManager.Instance.GameRestart += HandleGameRestart;
	}

	void OnDestroy ()
	{
		if (ParkingGame.Gameplay.GameManager.Instance != null) {
			GameManager.Instance.GameRestart -= HandleGameRestart;
		}
	}

	void HandleGameRestart ()
	{
		button.State = false;
	}

	protected override void HandleButtonStateChange (bool state, SwitchButton button)
	{
		base.HandleButtonStateChange (state, button);

		// Skipped when no Siren is in the scene.
		if (Siren.Instance != null) {
			if (state) {
				Siren.Instance.Play ();
			} else {
				Siren.Instance.Stop ();
			}
		}
	}
}
