/*
 * Signature of IPersistentLevelObject.StateChanged, passing the object and its new state.
 */
namespace ParkingGame.Levels
{
	public delegate void ObjectStateChanged(IPersistentLevelObject sender, object state);
}
