/// <summary>
/// Sign of a movement along an axis; the value is used as -1 or 1.
/// </summary>
public enum Direction
{
    Backward = -1,
    Forward = 1
}
