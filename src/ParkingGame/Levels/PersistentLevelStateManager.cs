using System.Collections.Generic;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Keeps the state of persistent level objects by GUID for as long as the game runs, so a
	/// collected pickup stays gone when its level is loaded again. An object registers in its Start,
	/// while it is active, so its first state is true.
	/// </summary>
	public class PersistentLevelStateManager
	{
		private static PersistentLevelStateManager instance;

		private Dictionary<string, object> states = new Dictionary<string, object>();

		public static PersistentLevelStateManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PersistentLevelStateManager();
				}
				return instance;
			}
		}

		public void RegisterClient(IPersistentLevelObject levelObject)
		{
			if (!states.ContainsKey(levelObject.ElementGUID))
			{
				states[levelObject.ElementGUID] = true;
			}

			levelObject.StateChanged += HandleStateChanged;
		}

		/// <summary>
		/// Null for a GUID never registered.
		/// </summary>
		public object GetObjectState(string guid)
		{
			object state;
			states.TryGetValue(guid, out state);
			return state;
		}

		private void HandleStateChanged(IPersistentLevelObject sender, object state)
		{
			states[sender.ElementGUID] = state;
		}
	}
}
