/// <summary>
/// Stored per level name in a LevelTypeSettings asset; LevelTypeManager applies the settings of
/// the type.
/// </summary>
public enum LevelType
{
    Default
}
