using PluginAgents;

namespace ParkingGame.UI
{
	/// <summary>
	/// Keeps the player's steering type in the preferences: 1 is the buttons, 2 tilting the device,
	/// 0 while none was chosen.
	/// </summary>
	public class SteeringOptionsManager
	{
		private const string steeringTypeKey = "SteeringType";

		private static SteeringOptionsManager instance;

		public static SteeringOptionsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SteeringOptionsManager();
				}
				return instance;
			}
		}

		public int CurrentType
		{
			get
			{
				return RemotePrefsAgent.GetInt(steeringTypeKey);
			}
			set
			{
				RemotePrefsAgent.SetInt(steeringTypeKey, value);
			}
		}
	}
}
