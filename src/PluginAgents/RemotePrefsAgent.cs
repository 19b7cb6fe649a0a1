using System;
using UnityEngine;

namespace PluginAgents
{
	/// <summary>
	/// The player's preferences, kept through PlayerPrefs. Save writes them out.
	/// </summary>
	public static class RemotePrefsAgent
	{
		/// <summary>
		/// Raised when the preferences were replaced by a loaded copy.
		/// </summary>
		public static event Action RemotePrefsLoadedHandler;

		public static int GetInt(string key)
		{
			return PlayerPrefs.GetInt(key);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static float GetFloat(string key)
		{
			return PlayerPrefs.GetFloat(key);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
