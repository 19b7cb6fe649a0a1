namespace ParkingGame.Scoring
{
	/// <summary>
	/// The score of one run: points and stars, worked out by CalculatePoints when the level ends.
	/// CalculateStarsLimit is how far the run is from losing its next star (the HUD pulses below 0.15).
	/// </summary>
	public interface IScore
	{
		int finalScore { get; set; }
		bool isHighscore { get; set; }
		bool isFirst { get; set; }
		float ScoredTime { get; }
		int StarCount { get; }
		bool AllStars { get; }

		void CalculatePoints();
		int CalculateStarsCount();
		float CalculateStarsLimit();
		int CalculateTimeScore();
	}
}
