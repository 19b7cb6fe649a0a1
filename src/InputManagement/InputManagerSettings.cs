/*
 * Loads InputManager's settings asset from resources by name and subfolder; the asset carries the
 * InControl settings.
 */
using DataManagement;

namespace InputManagement
{
	/// <summary>
	/// InputManager's settings asset, InputManagement/InputManagerSettings.
	/// </summary>
	public class InputManagerSettings : ScriptableObjectSettings
	{
		const string fileName = "InputManagerSettings";
		const string fileSubdirectory = "InputManagement/";

		public InControlSettings inControlSettings = new InControlSettings();

		/// <summary>
		/// Goes through the base class's loader on each call, using the two constants.
		/// </summary>
		public static InputManagerSettings LoadSettings()
		{
			return ScriptableObjectSettings.LoadSettingsResource<InputManagerSettings>(fileName, fileSubdirectory);
		}
	}
}
