namespace ControllerMenuSupport
{
	/// <summary>
	/// Menu navigation with a game controller. Init loads the menus' controller settings once at
	/// start-up.
	/// </summary>
	public static class ControllerMenuSupportAgent
	{
		private static ControllerMenuSupportSettings settings;

		public static void Init()
		{
			settings = ControllerMenuSupportSettings.LoadSettings();
		}
	}
}
