/*
 * A lazily created single instance holds the live level settings, a loaded set, the current hint
 * and the last active time.
 */
using System;

namespace Settings
{
    [Serializable]
    public class GameSettings
    {
        public LevelSettings levelSettings;
        public LevelSettings loadedLevelSettings;

        static GameSettings instance;

        /// <summary>
        /// Private, so only Instance creates the object; each LevelSettings built here calls
        /// LoadGameModeConfig for its default mode.
        /// </summary>
        GameSettings()
        {
            levelSettings = new LevelSettings();
	        loadedLevelSettings = new LevelSettings();
        }
	    
        public int CurrentHint {get; set;}
        public DateTime LastActive { get; set; }

        public static GameSettings Instance
        {
            get
            {
                if (instance == null) {
                    instance = new GameSettings();
                }
                return instance;
            }
        }
        
        /// <summary>
        /// Assigning through the setters raises each change event; VehicleType is read through its
        /// getter, so a vehicle supplied by the mode config is what gets copied.
        /// </summary>
        public void ResetLevelSettingsToLoaded()
        {
            levelSettings.GameMode = loadedLevelSettings.GameMode;
            levelSettings.GameDifficulty = loadedLevelSettings.GameDifficulty;
	        levelSettings.LevelName = loadedLevelSettings.LevelName;
            levelSettings.VehicleType = loadedLevelSettings.VehicleType;
	        levelSettings.LevelType = loadedLevelSettings.LevelType;
        }
    }
}
