/// <summary>
/// Axis of a layout; the value is the axis index.
/// </summary>
public enum Alignment
{
    Horizontal = 0,
    Vertical = 1
}
