namespace ParkingGame.Cameras
{
	/// <summary>
	/// Vehicle, the default, aims the camera at the vehicle itself.
	/// </summary>
	public enum CameraTarget
	{
		Vehicle,
		Trailer,
		SensorBack,
		SensorFront,
		SensorLeft,
		SensorRight,
		SensorCenter,
		SensorBonnet,
		BusStop
	}
}
