using System.Collections.Generic;

namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// A mode's config: its levels by name, and the scenery, vehicle and custom parameters that
	/// apply to levels which do not set their own.
	/// </summary>
	public class GameModeConfig
	{
		public GameModeConfig()
		{
			SceneryName = string.Empty;
			VehicleType = (VehicleType)(-1);
			LevelsConfig = new Dictionary<string, ModeLevelConfig>();
			CustomParameters = new Dictionary<string, object>();
		}

		public string SceneryName { get; set; }

		public VehicleType VehicleType { get; set; }

		public Dictionary<string, ModeLevelConfig> LevelsConfig { get; set; }

		public Dictionary<string, object> CustomParameters { get; set; }
	}
}
