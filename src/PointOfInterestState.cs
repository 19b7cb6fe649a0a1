/// <summary>
/// PointOfInterest state data class.
/// </summary>

public class PointOfInterestState : IObjectState
{
	/// <summary>
	/// Visited flag over time, read back by PointOfInterestRecorder.SetFrame.
	/// </summary>
	public ValueChangeTracker<bool> wasPointVisited;
}
