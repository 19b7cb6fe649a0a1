namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// How a run is scored: against the time limit, by drift points or by comfort points.
	/// </summary>
	public enum ScoringMode
	{
		Time,
		Drift,
		Comfort
	}
}
