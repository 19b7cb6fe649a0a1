/*
 * Serializable counters for runs and levels by star result, mode score, stars, collisions and
 * finished games.
 */
using System;

namespace ParkingGame.Statistics
{
	[Serializable]
	public class GameStatTotals
	{
		public int runs3Stars;
		public int runs2Stars;
		public int levels3Stars;
		public int levelsMin1Stars;
		public int levelsGolden;
		public int totalModeScore;
		public int starCount;



		public int Collisions { get; set; }

		public int GamesFinished { get; set; }
	}
}
