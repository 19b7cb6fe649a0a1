/*
 * Input modes; Everything is the only one defined.
 */
namespace InputManagement
{
	public enum InputMode
	{
		Everything
	}
}
