namespace ParkingGame.Levels
{
	/// <summary>
	/// A level object whose state (for a pickup: still there or not) is kept under its GUID across
	/// reloads by PersistentLevelStateManager.
	/// </summary>
	public interface IPersistentLevelObject
	{
		string ElementGUID { get; set; }

		void SetObjectState(object state);

		event ObjectStateChanged StateChanged;
	}
}
