/// <summary>
/// Keys of ParkingGame.Levels.LevelSettings.LevelParameters, by name.
/// </summary>
public enum LevelSettingsParameters
{
    DefaultTimeLimit
}
