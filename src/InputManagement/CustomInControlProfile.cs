using System;

namespace InputManagement
{
	/// <summary>
	/// A custom InControl device profile InputManager adds by class name.
	/// </summary>
	[Serializable]
	public class CustomInControlProfile
	{
		public bool enabled;
		public bool editorOnly;
		public string profileClassName;
	}
}
