/// <summary>
/// Marks a class holding the recorded state of one object for the time rewind.
/// </summary>
public interface IObjectState
{
}
