using ParkingGame.Cameras;

namespace ParkingGame.VehicleSettings
{
	/// <summary>
	/// Where the outside camera stands for one view button: angles and distance around its
	/// target.
	/// </summary>
	public class OutsideCameraSetting
	{
		public RelativeCameraPosition RelativePosition { get; set; }

		public float YawAngle { get; set; }

		public float PitchAngle { get; set; }

		public float Distance { get; set; }

		public CameraTarget Target { get; set; }
	}
}
