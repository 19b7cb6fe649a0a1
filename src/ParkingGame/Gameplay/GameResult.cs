namespace ParkingGame.Gameplay
{
	/// <summary>
	/// How a level ended. Completed and Finished are other names of Success, so every caller reads
	/// the same result.
	/// </summary>
	public enum GameResult
	{
		Failed,
		Success,
		Completed = Success,
		Finished = Success
	}
}
