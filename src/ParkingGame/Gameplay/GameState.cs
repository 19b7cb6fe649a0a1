namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Where the level is in its life cycle. None until the first level loads.
	/// </summary>
	public enum GameState
	{
		None,
		LoadingLevel,
		RestartingLevel,
		WaitingForPlayer,
		Playing,
		CheckingContinue,
		EndGameAnimation,
		EndGameStory,
		EndGameScreen
	}
}
