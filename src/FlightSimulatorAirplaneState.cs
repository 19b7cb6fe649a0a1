/// <summary>
/// Flight phase of FlightSimulator; it picks how fast the speed follows the throttle.
/// </summary>
public enum AirplaneState
{
	inAirSpeedUp,
	inAirSpeedDown,
	onLandRespawnSpeedUp,
	onLandRespawnSpeedDown
}
