/// <summary>
/// A screen corner or edge; (ScreenEdgePosition)(-1) stands for none.
/// </summary>
public enum ScreenEdgePosition
{
	TopLeft,
	TopRight,
	BottomLeft,
	BottomRight,
	Top,
	Bottom,
	Left,
	Right
}
