/*
 * Shared score bounds; TimeScoreMax is the three-star threshold and the time-score scale.
 */
using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	public static class LevelScoreValues {

		public static readonly int TimeScoreMin = 0;
		public static readonly int TimeScoreMax = 5000;
	}
}
