/*
 * Clock direction and timeout handling, held once in GameConfig.
 */
namespace ParkingGame.GameConfiguration
{
	public class TimeSettings
	{
		public TimeFlow TimeFlow { get; set; }

		public TimeoutBehaviour TimeoutBehaviour { get; set; }
	}
}
