namespace ControllerMenuSupport
{
	/// <summary>
	/// Menu navigation with a game controller. Init loads the menus' controller settings once at
	/// start-up and takes the input manager's active device, which starts the input manager (its
	/// profiles follow the menus and scenes from then on).
	/// </summary>
	public static class ControllerMenuSupportAgent
	{
		private static ControllerMenuSupportSettings settings;
		private static InputManagement.IInputDevice activeDevice;

		public static void Init()
		{
			settings = ControllerMenuSupportSettings.LoadSettings();
			activeDevice = InputManagement.InputManager.ActiveDevice;
		}
	}
}
