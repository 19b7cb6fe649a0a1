namespace ParkingGame.Enumerations
{
	/// <summary>
	/// How the plane is steered: the stick buttons, tilting the device, or the touch joystick.
	/// </summary>
	public enum SteeringType
	{
		buttons,
		tilt,
		joystick
	}
}
