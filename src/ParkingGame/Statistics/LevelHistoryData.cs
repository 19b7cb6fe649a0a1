/*
 * Record of one played run: level, difficulty, vehicle, score, stars, and whether it was a first
 * play or a high score.
 */
namespace ParkingGame.Statistics
{
	public class LevelHistoryData
	{
		public bool PlayedFirstTime { get; set; }

		public bool WasHighscore { get; set; }

		public int StarCount { get; set; }

		public int Score { get; set; }

		public string LevelName { get; set; }

		public GameDifficulty GameDifficulty { get; set; }

		public VehicleType Vehicle { get; set; }
	}
}
