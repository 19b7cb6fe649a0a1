using System.Collections.Generic;

namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// One level's entry in a mode config. An empty SceneryName or an undefined VehicleType leaves
	/// the mode's value in force.
	/// </summary>
	public class ModeLevelConfig
	{
		public ModeLevelConfig()
		{
			SceneryName = string.Empty;
			VehicleType = (VehicleType)(-1);
			CustomParameters = new Dictionary<string, object>();
		}

		public string SceneryName { get; set; }

		public VehicleType VehicleType { get; set; }

		public Dictionary<string, object> CustomParameters { get; set; }
	}
}
