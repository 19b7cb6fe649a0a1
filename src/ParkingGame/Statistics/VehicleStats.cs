/*
 * Distance totals for one vehicle type: overall, in reverse and clean, all starting at zero.
 */
namespace ParkingGame.Statistics
{
	public class VehicleStats
	{
		public VehicleStats()
		{
			this.Distance = 0f;
			this.DistanceReverse = 0f;
			this.DistanceClean = 0f;
		}

		public VehicleType VehicleType { get; set; }

		public float Distance { get; set; }

		public float DistanceReverse { get; set; }

		public float DistanceClean { get; set; }
	}
}
