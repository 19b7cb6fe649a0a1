/// <summary>
/// Type of FlightSimulator's joystickYaxeMove field, which nothing reads.
/// </summary>
public enum JoystickYaxeMove
{
}
