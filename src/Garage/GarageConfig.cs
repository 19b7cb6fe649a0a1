namespace Garage
{
	public class GarageConfig
	{
		/// <summary>
		/// The vehicle chosen in the garage.
		/// </summary>
		public VehicleType CurrentVehicleType { get; set; }
	}
}
