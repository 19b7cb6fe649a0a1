namespace Performance
{
	/// <summary>
	/// The devices and device classes on which a feature is turned off or runs with other
	/// parameters.
	/// </summary>
	public class DisabledFunctionalityParams
	{
		public PerformanceFunctionality functionalityType;
		public DisabledDeviceParam[] deviceParams;
		public DisabledClassParam[] classParams;

		public bool ClassDefined
		{
			get { return classParams != null && classParams.Length > 0; }
		}
	}
}
