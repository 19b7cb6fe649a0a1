/// <summary>
/// One entry of LevelTypeSettings: a level name and its level type.
/// </summary>
[System.Serializable]
public class LevelNameType
{
	public string		levelName;
	public LevelType	levelType;
}
