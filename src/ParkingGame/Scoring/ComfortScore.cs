/*
 * Turns the comfort points held by ComfortPoints into a score and a star rating for a finished
 * run. CalculatePoints is the entry point: it records the elapsed time, then on success takes the
 * current comfort points as the score and grades them against the span between minPoints and
 * maxPoints. Any other result sets both score and stars to zero. The star methods read the same
 * singleton values, so they reflect its state at the moment they are called.
 */
using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.Scoring
{
	public class ComfortScore : IScore 
	{
		public bool AllStars
		{
			get { return StarCount == 3; } 
		}

		public int finalScore { get; set; }
		public bool isFirst { get; set; }
		public bool isHighscore { get; set; }
		public float ScoredTime { get; set; }
		public int StarCount { get; set; }


		public void CalculatePoints()
		{
			ScoredTime = GameManager.Instance.ElapsedTime;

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

		public int CalculateStarsCount()
		{
			// Star bands are fractions of the span above minPoints. Example: min 0, max 100,
			// current 85 gives an offset of 85 of 100, at least 80, so three stars; current 60
			// gives two.
			float maxPenaltyPoints = ComfortPoints.Instance.maxPoints - ComfortPoints.Instance.minPoints;
			float oneStarThreshold = ComfortPoints.Instance.minPoints;
			// The one-star test compares this offset with minPoints itself, so with min 0 any
			// positive offset below half the span earns one star and zero or less earns none.
			float penaltyPoints =  ComfortPoints.Instance.currentPoints - ComfortPoints.Instance.minPoints;

			if (penaltyPoints >= 0.8f * maxPenaltyPoints)
			{
				return 3;
			} 
			else if(penaltyPoints >= 0.5f * maxPenaltyPoints)
			{
				return 2;
			}
			else if(penaltyPoints > oneStarThreshold)
			{
				return 1;
			}
			else 
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns 1 in the top band; in lower bands it returns the offset minus the next band's
		/// threshold, divided by that threshold, which is negative. Example: span 100, offset 60
		/// gives (60-80)/80 = -0.25.
		/// </summary>
		public float CalculateStarsLimit()
		{
			float maxPenaltyPoints = ComfortPoints.Instance.maxPoints - ComfortPoints.Instance.minPoints;
			float penaltyPoints =  ComfortPoints.Instance.currentPoints - ComfortPoints.Instance.minPoints;

			if (penaltyPoints >= 0.8f * maxPenaltyPoints)
			{
				return 1.0f;
			} 
			else if(penaltyPoints >= 0.5f * maxPenaltyPoints)
			{
				return (penaltyPoints - 0.8f * maxPenaltyPoints) / (0.8f * maxPenaltyPoints);
			}
			else
			{
				return (penaltyPoints - 0.5f * maxPenaltyPoints) / (0.5f * maxPenaltyPoints);
			}
		}

		public int CalculateTimeScore()
		{
			Debug.Log( (int) ComfortPoints.Instance.currentPoints);
			// The int cast truncates toward zero, so 84.9 comfort points score 84.
			return (int) ComfortPoints.Instance.currentPoints;
		}
	}
}
