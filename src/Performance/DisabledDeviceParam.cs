using System.Collections.Generic;

namespace Performance
{
	/// <summary>
	/// Parameters for one device, named by its identifier.
	/// </summary>
	public class DisabledDeviceParam
	{
		public string deviceIdentifier;
		public Dictionary<string, string> parameters;
	}
}
