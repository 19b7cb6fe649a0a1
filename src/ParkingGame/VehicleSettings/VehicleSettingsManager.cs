using System.Collections.Generic;
using DataManagement;

namespace ParkingGame.VehicleSettings
{
	/// <summary>
	/// Serves the settings of the selected vehicle from Resources/VehicleSettings/&lt;VehicleType&gt;,
	/// or from VehicleSettings/Default for a vehicle without its own file.
	/// </summary>
	public class VehicleSettingsManager : XMLResourcesDataManager
	{
		private readonly string resourcePath = "VehicleSettings/";
		private readonly string defaultFileName = "Default";

		private static VehicleSettingsManager instance;

		private Dictionary<VehicleType, VehicleSettingsData> settings = new Dictionary<VehicleType, VehicleSettingsData>();

		public static VehicleSettingsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new VehicleSettingsManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// The settings of the vehicle chosen in GameSettings.
		/// </summary>
		public VehicleSettingsData CurrentVehicleSettings
		{
			get { return GetVehicleSettings(global::Settings.GameSettings.Instance.levelSettings.VehicleType); }
		}

		private VehicleSettingsData GetVehicleSettings(VehicleType vehicleType)
		{
			VehicleSettingsData vehicleSettings;

			if (!settings.TryGetValue(vehicleType, out vehicleSettings))
			{
				vehicleSettings = LoadData<VehicleSettingsData>(resourcePath + vehicleType.ToString());

				if (vehicleSettings == null)
				{
					vehicleSettings = LoadData<VehicleSettingsData>(resourcePath + defaultFileName);
				}

				settings[vehicleType] = vehicleSettings;
			}

			return vehicleSettings;
		}
	}
}
