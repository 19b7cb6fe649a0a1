namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// What running out of time does: end the game, or leave it running from the checkpoint.
	/// </summary>
	public enum TimeoutBehaviour
	{
		EndGame,
		LeaveGameCheckpoint
	}
}
