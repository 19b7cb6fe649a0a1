namespace InputManagement
{
	/// <summary>
	/// An input device InputManager drives.
	/// </summary>
	public interface IInputDevice
	{
		void SetProfileState(ProfileState profileState);
	}
}
