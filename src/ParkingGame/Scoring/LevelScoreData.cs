/*
 * Progress record for one level and one vehicle: lock state, best score, star count and best time,
 * marked Serializable.
 */
using System;
using UnityEngine;

namespace ParkingGame.Scoring
{
	[Serializable]
	public class LevelScoreData
	{
		public LevelState LevelState { get; set; }
		public int ScoreBest { get; set; }
		public int StarCount { get; set; }
		public float TimeBest { get; set; }
	}
}
