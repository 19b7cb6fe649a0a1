/// <summary>
/// Flight phase of FlyScript; it picks the target speed and how fast the speed follows it.
/// </summary>
public enum AirPlaneState
{
    onLandSpeedUp,
    onLandSpeedDown,
    inAirSpeedUp,
    inAirSpeedDown
}
