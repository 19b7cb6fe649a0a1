namespace AnimationContainers
{
	/// <summary>
	/// Clock of a GameObjectAnimation: game time stops with Time.timeScale, real time does not.
	/// </summary>
	public enum TimeMode {
		GameTime,
		RealTime
	}
}
