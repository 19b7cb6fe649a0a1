using System;

namespace ControllerMenuSupport
{
	/// <summary>
	/// One menu's entry in ControllerMenuSupportSettings.
	/// </summary>
	[Serializable]
	public class MenuConfiguration
	{
	}
}
