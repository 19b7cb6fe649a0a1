/*
 * Scores a run against GameManager's default best time and time limit. CalculatePoints stores
 * elapsed plus penalty time, and on success scores it as TimeScoreMax scaled by best time over run
 * time. Stars come from the time directly: three at or under the best time, two up to halfway
 * between best time and limit, one beyond, and zero on failure. Example: best 30 s and limit 70 s
 * put the two-star limit at 50 s; a 40 s run scores 3750 and gets two stars.
 */
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Scoring
{
	public class ReverseTimeScore : IScore {

		public int finalScore { get; set; }
		public bool isGold;
		public bool isHighscore { get; set; }
		public bool isFirst { get; set; }

		public bool AllStars
		{
			get { return StarCount == 3; }
		}

		public int StarCount { get; private set; }
		public float ScoredTime { get; private set; }

		public static float pointMultiplier = 100;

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
		/// Returns the margin left inside the current band as a fraction of that band's limit, and
		/// 1 past the two-star limit. Example with limits 30 and 50: a 40 s run gives (50-40)/50 =
		/// 0.2.
		/// </summary>
		public float CalculateStarsLimit()
		{
			float lastTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;
			float averageTime = GameManager.Instance.TimeLimitDefault - GameManager.Instance.BestTimeDefault;

			float firstStar = GameManager.Instance.BestTimeDefault;
			float secondStar = GameManager.Instance.BestTimeDefault + averageTime/2;

			if(lastTime <= firstStar) 
			{
				return (firstStar-lastTime) / firstStar;
			} 
			else if(lastTime <= secondStar)
			{
				return (secondStar-lastTime)/secondStar;
			}
			else
			{
				return 1.0f;
			}
		}

		public int CalculateStarsCount()
		{
			float lastTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;
			float averageTime = GameManager.Instance.TimeLimitDefault - GameManager.Instance.BestTimeDefault;
		
			float firstStar = GameManager.Instance.BestTimeDefault;
			float secondStar = GameManager.Instance.BestTimeDefault + averageTime/2;

			if(lastTime <= firstStar) 
			{
				return 3;
			} 
			else if(lastTime <= secondStar)
			{
				return 2;
			}
			else
			{
				return 1;
			}

		}

		public int CalculateTimeScore()
		{
			float bestTime = GameManager.Instance.BestTimeDefault;
			float lastTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;

			// A total time of zero or less scores 0 instead of being used as a divisor.
			if( lastTime > 0 ) 
			{
				return Mathf.RoundToInt(LevelScoreValues.TimeScoreMax * bestTime / lastTime);	
			} 
			else 
			{
				return 0;
			}
		}
	}
}
