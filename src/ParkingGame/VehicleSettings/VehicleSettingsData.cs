namespace ParkingGame.VehicleSettings
{
	/// <summary>
	/// The settings of one vehicle.
	/// </summary>
	public class VehicleSettingsData
	{
		public VehicleSettingsData()
		{
			CameraSettings = new VehicleCameraSettings();
		}

		public VehicleCameraSettings CameraSettings { get; set; }
	}
}
