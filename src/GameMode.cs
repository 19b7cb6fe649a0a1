/// <summary>
/// The names double as hint file names. Modes valued at or above Sandbox are free-drive modes.
/// </summary>
public enum GameMode
{
    Required,
    Sandbox
}
