/*
 * Holds gameplay statistics: per-vehicle and per-level totals, overall totals, consecutive-hit
 * counts and a rolling history of recent runs. The constructor creates every list and the current
 * level and car records, so none start null. AddScoreToHistory trims the history to the newest
 * maxHistoryCount entries, and both lookups read from its end.
 */
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Scoring;

namespace ParkingGame.Statistics
{
	public class StatisticsData
	{
		public StatisticsData()
		{
			VehicleStats = new List<VehicleStats>();
			GameStatTotal = new GameStatTotals();

			LevelsStats = new List<LevelStatTotals>();
			LevelHistory = new List<LevelHistoryData>();

			currentLevelStats = new LevelStatTotals ();
			currentCarStats = new VehicleStats ();
		}

		public int maxConsecutiveHits;
		public int lastConsecutiveHits;

		public List<VehicleStats> VehicleStats { get; set; }

		public GameStatTotals GameStatTotal { get; set; }

		public LevelStatTotals currentLevelStats;
		public VehicleStats currentCarStats;

		private LevelScore previousLevel;

		public List<LevelStatTotals> LevelsStats { get; set; }

		/// <summary>
		/// Static and writable, so a change affects every instance at its next add.
		/// </summary>
		public static int maxHistoryCount = 50;

		public List<LevelHistoryData> LevelHistory { get; set; }

		/// <summary>
		/// Removes the oldest entries in one call so at most maxHistoryCount remain; with 50, the
		/// 51st add drops the first entry.
		/// </summary>
		public void AddScoreToHistory(LevelHistoryData score)
		{
			LevelHistory.Add( score );

			if( LevelHistory.Count > maxHistoryCount ) 
			{
				LevelHistory.RemoveRange( 0, LevelHistory.Count - maxHistoryCount );
			}
		}

		public LevelHistoryData GetLastScore()
		{
			if( LevelHistory.Count > 0 ) 
			{
				return LevelHistory.Last();
			}
			return null;
		}

		/// <summary>
		/// Searches backwards from the entry before the newest, which is skipped whatever its
		/// vehicle, and returns the latest earlier run with the given vehicle. Fewer than two
		/// entries or no match give null.
		/// </summary>
		public LevelHistoryData GetSecondLastScore( VehicleType vehicleType )
		{
			if( LevelHistory.Count > 1 ) 
			{
				for( int i = LevelHistory.Count-2; i >= 0; i-- ) 
				{
					if( LevelHistory[i].Vehicle == vehicleType )
					{
						return LevelHistory[i];
					}
				}
			}
			return null;
		}
	}
}
