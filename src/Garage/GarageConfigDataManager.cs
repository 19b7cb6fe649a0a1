namespace Garage
{
	/// <summary>
	/// Holds the garage state. The first vehicle of the garage order is chosen at start.
	/// </summary>
	public class GarageConfigDataManager
	{
		private static GarageConfigDataManager instance;

		public static GarageConfigDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GarageConfigDataManager();
				}
				return instance;
			}
		}

		private GarageConfigDataManager()
		{
			Config = new GarageConfig();
			Config.CurrentVehicleType = ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[0];
		}

		public GarageConfig Config { get; private set; }
	}
}
