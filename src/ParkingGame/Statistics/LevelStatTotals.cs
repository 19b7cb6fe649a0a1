/*
 * Tallies for one level, difficulty and vehicle: failed runs and runs by star count from zero to
 * three.
 */
namespace ParkingGame.Statistics
{
	public class LevelStatTotals
	{
		public string LevelName { get; set; }

		public GameDifficulty GameDifficulty { get; set; }

		public VehicleType VehicleType { get; set; }

		public int FailsCount { get; set; }

		public int StarCount0Runs { get; set; }

		public int StarCount1Runs { get; set; }

		public int StarCount2Runs { get; set; }

		public int StarCount3Runs { get; set; }
	}
}
