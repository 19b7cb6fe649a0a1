using UnityEngine;

namespace DataManagement
{
	/// <summary>
	/// Base of settings assets kept in Resources.
	/// </summary>
	public class ScriptableObjectSettings : ScriptableObject
	{
		/// <summary>
		/// Loads Resources/subdirectory + fileName. When there is no such asset, a new one with
		/// default values is returned.
		/// </summary>
		public static T LoadSettingsResource<T>(string fileName, string subdirectory) where T : ScriptableObjectSettings
		{
			T settings = Resources.Load(subdirectory + fileName, typeof(T)) as T;

			if (settings == null)
			{
				settings = ScriptableObject.CreateInstance<T>();
			}

			return settings;
		}
	}
}
