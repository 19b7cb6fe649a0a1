/*
 * ScriptableObject asset listing level names with their LevelType, queried by level name or number
 * for one level's type or for every level of a given type.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Full Settings layout for the level type
 */

[CreateAssetMenu(fileName = "LevelTypeSettings", menuName = "Settings/LevelTypeSettings", order = 1)]
public class LevelTypeSettings : ScriptableObject
{
	public List<LevelNameType>						levelTypeData = new List<LevelNameType>();
	
	/** Gets the level type of a level
     * \param levelNumber
     * \return the level type
     */
	public LevelType GetLevelType
	(
		int 		levelNumber
	)
	{
		// Numbers up to 9 get a leading zero, so 7 becomes level07 and 12 becomes level12.
		string levelName = "level" + (levelNumber <= 9 ? "0" + levelNumber.ToString() : levelNumber.ToString());
		return GetLevelType(levelName);
	}
	
	public LevelType GetLevelType
	(
		string		levelName
	)
	{
		var index = levelTypeData.FindIndex(x => x.levelName == levelName);
		if(index >= 0)
		{
			return levelTypeData[index].levelType;
		}
		// Here index is -1, so an unlisted level yields -1 cast to LevelType, which
		// GetLevelTypeInt returns as -1.
		return ((LevelType)index);
	}
	
	public int GetLevelTypeInt
	(
		int 		levelNumber
	)
	{
		string levelName = "level" + (levelNumber <= 9 ? "0" + levelNumber.ToString() : levelNumber.ToString());
		return GetLevelTypeInt(levelName);
	}
	
	public int GetLevelTypeInt
	(
		string		levelName
	)
	{
		return ((int)GetLevelType(levelName));
	}
	
	public string[] GetAllLevelsWithLevelType
	(
		int			levelType
	)
	{
		return GetAllLevelsWithLevelType((LevelType)levelType);
	}
	
	public string[] GetAllLevelsWithLevelType
	(
		LevelType	levelType
	)
	{ 
		// Names come back in list order, and a type with no matches gives an empty array.
		List<LevelNameType> list = levelTypeData.FindAll(x => x.levelType == levelType);
		string[] levels = new string[list.Count];
		for(int i = 0; i < list.Count; ++i)
		{
			levels[i] = list[i].levelName;
		}
		return levels;
	}
}
