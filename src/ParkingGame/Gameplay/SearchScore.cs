using ParkingGame.Scoring;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Score for cruise (free-drive) runs: no stars; the points are the points of interest found.
	/// </summary>
	public class SearchScore : IScore
	{
		public int finalScore { get; set; }
		public bool isHighscore { get; set; }
		public bool isFirst { get; set; }
		public float ScoredTime { get; private set; }

		public int StarCount
		{
			get { return 0; }
		}

		public bool AllStars
		{
			get { return false; }
		}

		public void CalculatePoints()
		{
			ScoredTime = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;
			finalScore = GameManager.Instance.GameResult == GameResult.Success ? CalculateTimeScore() : 0;
		}

		public int CalculateStarsCount()
		{
			return 0;
		}

		/// <summary>
		/// No star can be lost, so the HUD star never pulses.
		/// </summary>
		public float CalculateStarsLimit()
		{
			return 1f;
		}

		public int CalculateTimeScore()
		{
			return PointsOfInterestManager.Instance != null ? PointsOfInterestManager.Instance.visitedPoints : 0;
		}
	}
}
