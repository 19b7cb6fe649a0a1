using ParkingGame.Scoring;

/// <summary>
/// The bus's door button. ComfortPoints shows it after a bus stop, while the doors stand open; a
/// tap closes them for the comfort bonus and hides the button until the next stop.
/// </summary>
public class ChangeDoorCommand : ButtonCommand {

	public bool DoorsOpened { get; set; }

	void OnEnable() {
		DoorsOpened = true;
	}

	protected override void HandlePressed(Button button) {
		base.HandlePressed(button);
		if (DoorsOpened) {
			DoorsOpened = false;
			ComfortPoints.Instance.IncreasePoints(ComfortPoints.ComfortPointsType.Doors);
		}
		gameObject.SetActive(false);
	}
}
