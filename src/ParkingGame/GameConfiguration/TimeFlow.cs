/*
 * Clock direction; only Decrease gives a level a time limit.
 */
namespace ParkingGame.GameConfiguration
{
	public enum TimeFlow
	{
		Off,
		Increase,
		Decrease
	}
}
