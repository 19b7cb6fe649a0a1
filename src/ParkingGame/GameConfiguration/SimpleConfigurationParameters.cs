namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// Keys of the custom parameters the game itself reads from a mode config.
	/// </summary>
	public static class SimpleConfigurationParameters
	{
		/// <summary>
		/// int: how many levels a new score file opens.
		/// </summary>
		public const string LevelUnlockInterval = "LevelUnlockInterval";
	}
}
