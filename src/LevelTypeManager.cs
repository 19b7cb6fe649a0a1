/*
 * Applies gameplay settings by level type: minimap visibility, scoring mode, time flow and timeout
 * behaviour. Awake subscribes to the game's level preload event and records the configuration's
 * current values. On each preload, the loaded level's name is looked up in the settings asset, and
 * the settings for the matching type, or defaultSettings if that type has no entry, are written
 * into the global configuration. OnDestroy unsubscribes and writes the recorded values back.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.GameConfiguration;
using System;
using System.Collections.Generic;

public class LevelTypeManager : MonoBehaviour 
{
	private 	ScoringMode 		scoringMode;
	private 	TimeFlow 			timeFlow;
	private 	TimeoutBehaviour	timeoutBehavoiur;
	
	public 	SpecificSettings	defaultSettings;
	
	public 	List<LevelTypeSpecificSettings>	levelTypeSettings;
	
	public	LevelTypeSettings 					levelTypeSettingsAsset;
	
	[System.Serializable]
	public struct LevelTypeSpecificSettings
	{
		public LevelType			levelType;
		public SpecificSettings		settings;
	}
	
	[Serializable]
	public struct SpecificSettings
	{
		public bool					isMinimapEnabled;
		public ScoringMode 			scoringMode;
		public TimeFlow 			timeFlow;
		public TimeoutBehaviour		timeoutBehavoiur;
	}
	
	void Awake()
	{
		// Subscribe for events
		GameManager.Instance.LevelPreload 	+= 	HandleLevelPreload;
		
		// Get default settings
		scoringMode 			= 	GameConfigDataManager.Instance.Config.ScoringMode;
		timeFlow 				= 	GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow;
		timeoutBehavoiur		=	GameConfigDataManager.Instance.Config.TimeSettings.TimeoutBehaviour;
	}
	
	void OnDestroy()
	{
		// GameManager.Instance can be null here, so the handler is removed only when it exists;
		// the revert below runs either way.
		if(GameManager.Instance != null)
		{
			// Unsubscribe from events
			GameManager.Instance.LevelPreload 	-= 	HandleLevelPreload;
		}
		RevertSeetingsToDefault();
	}
	
	private void RevertSeetingsToDefault()
	{		
		// The minimap is switched back on rather than restored to a recorded value, because Awake
		// does not record it.
		Minimap.isMapEnabled 									= 	true;
		GameConfigDataManager.Instance.Config.ScoringMode 		= 	scoringMode;
		GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow 			= 	timeFlow;
		GameConfigDataManager.Instance.Config.TimeSettings.TimeoutBehaviour 	= 	timeoutBehavoiur;
	}
	
	private void ApplySettings
	(
		SpecificSettings		levelSettings
	)
	{
		Minimap.isMapEnabled 									= 	levelSettings.isMinimapEnabled;
		GameConfigDataManager.Instance.Config.ScoringMode 		= 	levelSettings.scoringMode;
		GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow 			= 	levelSettings.timeFlow;
		GameConfigDataManager.Instance.Config.TimeSettings.TimeoutBehaviour 	= 	levelSettings.timeoutBehavoiur;
	}
	
	private void HandleLevelPreload()
	{
		var levelType = GetLevelType(Settings.GameSettings.Instance.loadedLevelSettings.LevelName);
		// GetLevelType yields -1 when there is no asset or the level is not listed; then nothing
		// is applied and the configuration keeps whatever it last held.
		if(levelType >= 0)
		{
			ManageLevelType(levelType);
		}
	}
	
	private void ManageLevelType
	(
		LevelType type
	)
	{
		ManageLevelType((int)type);
	}
	
	private void ManageLevelType
	(
		int type
	)
	{
		// Matching is by integer value: a level whose type is 2 picks the first entry whose
		// levelType casts to 2, and with no match the defaults apply.
		var index = levelTypeSettings.FindIndex(x => (int)x.levelType == type);
		if(index < 0) // no settings defined for this level type
		{
			ApplySettings(defaultSettings);
		}
		else
		{
			ApplySettings(levelTypeSettings[index].settings);
		}
	}
	
	private int GetLevelType(string levelName)
	{
		if(levelTypeSettingsAsset == null)
		{
			return -1;
		}
		int index = levelTypeSettingsAsset.levelTypeData.FindIndex(x => x.levelName == levelName);
		if(index >= 0)
		{
			return (int) levelTypeSettingsAsset.levelTypeData[index].levelType;
		}
		return (-1);
	}
}
