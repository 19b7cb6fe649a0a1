namespace ParkingGame.Gameplay
{
	/// <summary>
	/// A place the vehicle has to park in: whether it stands in it, and how precisely (0 to 1)
	/// against the precision needed.
	/// </summary>
	public interface IParkingPoint
	{
		bool IsInFinishZone { get; }
		float ParkingPrecision { get; }
		float RequiredPrecision { get; }
	}
}
