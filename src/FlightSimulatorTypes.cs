/// <summary>
/// Control model of FlightSimulator: pro steers by torque, casual1 and casual2 turn the plane
/// toward the stick; casual2 has a dead zone.
/// </summary>
public enum FlightSimulatorTypes
{
	pro,
	casual1,
	casual2
}
