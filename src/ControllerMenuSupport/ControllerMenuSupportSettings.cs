/*
 * A settings asset that holds an array of menu configurations and is loaded through the shared
 * settings loader by a fixed file name and subdirectory.
 */
using DataManagement;
using UnityEngine;

namespace ControllerMenuSupport
{
    public class ControllerMenuSupportSettings : ScriptableObjectSettings 
	{

		const string fileName = "ControllerMenuSupportSettings";
		const string fileSubdirectory = "ControllerMenuSupport/";

		public MenuConfiguration[] menuConfigurations;

		public static ControllerMenuSupportSettings LoadSettings ()
		{
			return DataManagement.ScriptableObjectSettings.LoadSettingsResource<ControllerMenuSupportSettings>(fileName, fileSubdirectory);
		}
	}
}
