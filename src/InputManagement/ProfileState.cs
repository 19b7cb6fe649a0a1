namespace InputManagement
{
	/// <summary>
	/// Which input profile the devices use: menu navigation or driving.
	/// </summary>
	public enum ProfileState
	{
		Menu,
		Gameplay
	}
}
