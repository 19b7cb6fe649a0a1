/// <summary>
/// Four difficulty values; Normal, valued zero, is the enum's default.
/// </summary>
public enum GameDifficulty
{
    Normal,
    Kids,
    Fun,
    Baby
}
