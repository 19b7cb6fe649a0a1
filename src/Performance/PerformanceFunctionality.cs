namespace Performance
{
	/// <summary>
	/// The features whose settings depend on the device; the names are remote settings keys.
	/// </summary>
	public enum PerformanceFunctionality
	{
		VIDEO_ADS,
		TRAFFIC,
		QUALITY_SETTINGS
	}
}
