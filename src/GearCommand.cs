/// <summary>
/// A gear button of the HUD: a tap registers its action (GearUp drives forward, GearDown reverses).
/// </summary>
public class GearCommand : ButtonCommand
{
	public PlayerInput.InputActions action;

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		PlayerInput.Instance.RegisterActionInput(action);
	}
}
