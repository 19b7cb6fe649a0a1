using System.Collections.Generic;

namespace Performance
{
	/// <summary>
	/// Parameters for the devices of one class and slower.
	/// </summary>
	public class DisabledClassParam
	{
		public DevicePerformanceClass performanceClass;
		public Dictionary<string, string> parameters;

		public DisabledClassParam(DevicePerformanceClass performanceClass, Dictionary<string, string> parameters)
		{
			this.performanceClass = performanceClass;
			this.parameters = parameters;
		}
	}
}
