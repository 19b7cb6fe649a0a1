namespace ParkingGame.Levels
{
	/// <summary>
	/// Keys of LevelElement.elementParameters that every element shares.
	/// </summary>
	public static class LevelElementParameters
	{
		public const string MinimumPerformanceClass = "MinimumPerformanceClass";
	}
}
