using System.Collections.Generic;

namespace ParkingGame.VehicleSettings
{
	public class VehicleCameraSettings
	{
		public VehicleCameraSettings()
		{
			OutsideCameraPositions = new List<OutsideCameraSetting>();
		}

		/// <summary>
		/// Whether the mirrors show in the cabin view.
		/// </summary>
		public bool UseMirrors { get; set; }

		public float OutsideMaxDistance { get; set; }

		public List<OutsideCameraSetting> OutsideCameraPositions { get; set; }
	}
}
