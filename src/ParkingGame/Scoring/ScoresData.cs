/*
 * Saved scores for one mode and difficulty: one dictionary per level, keyed by vehicle type.
 */
using System.Collections.Generic;

namespace ParkingGame.Scoring
{
	public class ScoresData
	{
		public List<Dictionary<VehicleType, LevelScoreData>> ModeScores { get; set; }
	}
}
