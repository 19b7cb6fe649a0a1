/*
 * Scores a timed run by comparing the run time, elapsed plus penalty, with GameManager.BestTime.
 * CalculatePoints records that time, then on success scales TimeScoreMax by best time over run
 * time and grades the result into stars at TimeScoreMax and half of it. Failure gives zero score
 * and zero stars. A run equal to the best time scores exactly 5000 and three stars; one twice as
 * slow scores 2500 and two stars.
 */
using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	public class LevelScore : IScore
	{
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
		/// Same band arithmetic as the drift score but over the time-based score; a score under
		/// half of TimeScoreMax returns 1.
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
		/// Faster than the best time scores above 5000. Example: best 20 s, run 25 s gives 5000 *
		/// 0.8 = 4000. A run time of 0.05 s or less is replaced by 0.1 s, so the division never
		/// uses a near-zero divisor.
		/// </summary>
		public int CalculateTimeScore()
		{
			float bestTime = GameManager.Instance.BestTime;
			float lastTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;
			float score = LevelScoreValues.TimeScoreMax;
			if (lastTime > 0.05f) {
				score *= bestTime / lastTime;	
			} else {
				score *= bestTime / 0.1f;
			}
			return Mathf.RoundToInt (score);
		}

	}
}
