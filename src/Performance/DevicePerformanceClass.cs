namespace Performance
{
	/// <summary>
	/// Device classes from the slowest up; None marks no class.
	/// </summary>
	public enum DevicePerformanceClass
	{
		None,
		Slow,
		Medium_Slow,
		Medium,
		Fast
	}
}
