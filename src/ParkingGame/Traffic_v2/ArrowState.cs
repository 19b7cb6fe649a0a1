namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// Material of a GPS arrow in the pulse running along the path.
	/// </summary>
	public enum ArrowState
	{
		Default,
		Midlight,
		Highlight,
		MidlightAfter
	}
}
