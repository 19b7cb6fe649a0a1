/*
 * Scores a drift run from the points total kept by PointsManager. CalculatePoints stores elapsed
 * plus penalty time, and on success rounds the points total to an integer score and grades it
 * against LevelScoreValues.TimeScoreMax. A failed run gets zero score and zero stars, while every
 * successful run earns at least one star.
 */
using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	public class DriftLevelScore : IScore 
	{
		public int finalScore { get; set; }
		public bool isHighscore { get; set; }
		public bool isFirst { get; set; }

		public bool AllStars
		{
			get { return StarCount == 3; }
		}

		public int StarCount { get; private set; }
		public float ScoredTime { get; private set; }

		public void CalculatePoints()
		{
			ScoredTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;

			if (GameManager.Instance.GameResult == Gameplay.GameResult.Success)
			{
				finalScore = CalculateTimeScore();
				StarCount = CalculateStarsCount();
			} 
			else 
			{
				finalScore = 0;
				StarCount = 0;
			}
		}

		/// <summary>
		/// Above the three-star mark it returns the excess over TimeScoreMax as a fraction of it;
		/// between half and full it runs from 0 to 1; below half it returns 1. Example: 3750 gives
		/// (3750-2500)/2500 = 0.5.
		/// </summary>
		public float CalculateStarsLimit()
		{
			int score = CalculateTimeScore();

			float firstStar = LevelScoreValues.TimeScoreMax;
			float secondStar = LevelScoreValues.TimeScoreMax*0.5f;

			if(score >= firstStar) 
			{
				return (score-firstStar)/firstStar;
			} 
			else if(score >= secondStar)
			{
				return (score-secondStar)/(firstStar-secondStar);
			}
			else
			{
				return 1.0f;
			}
		}

		public int CalculateStarsCount()
		{
			int score = CalculateTimeScore();

			float firstStar = LevelScoreValues.TimeScoreMax;
			float secondStar = LevelScoreValues.TimeScoreMax*0.5f;

			if(score >= firstStar) 
			{
				return 3;
			} 
			else if(score >= secondStar)
			{
				return 2;
			}
			else
			{
				return 1;
			}

		}

		/// <summary>
		/// Mathf.RoundToInt sends halves to the even integer, so 2.5 points become 2.
		/// </summary>
		public int CalculateTimeScore()
		{
			float score = PointsManager.Instance.GetTotalPoints();
			return Mathf.RoundToInt(score);
		}
	}
}
