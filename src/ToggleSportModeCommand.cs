using UnityEngine;
using ParkingGame.Gameplay;

/// <summary>
/// Switch button that turns the vehicle's sport mode on and off and forces it off on game restart.
/// </summary>
public class ToggleSportModeCommand : SwitchButtonCommand
{
	protected override void Awake ()
	{
		base.Awake ();
		GameManager.Instance.GameRestart += HandleGameRestart;
	}

	void OnDestroy ()
	{
		if (GameManager.Instance != null) {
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

		CarSportMode sportMode = GameManager.Instance.Vehicle != null ? GameManager.Instance.Vehicle.GetComponent<CarSportMode> () : null;
		if (sportMode != null && sportMode.sportMode != state) {
			sportMode.ChangeMode ();
		}
	}
}
