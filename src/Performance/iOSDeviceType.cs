namespace Performance
{
	/// <summary>
	/// The names are used as device identifiers.
	/// </summary>
	public enum iOSDeviceType
	{
		Unknown,
		iPhone,
		iPad,
		iPod
	}
}
