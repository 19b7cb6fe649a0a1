/*
 * Holds one level's choices (mode, difficulty, level, scenery, vehicle, level type and gameplay
 * type) and raises a typed event whenever a setter runs. The default constructor and the GameMode
 * setter call GameConfigDataManager to load that mode's config. Scenery and vehicle reads then
 * prefer the current mode config, first its entry keyed by LevelName, then its mode-wide value,
 * and only last the stored field.
 */
using System;
using ParkingGame.GameConfiguration;
using UnityEngine;

namespace Settings
{
    [Serializable]
    public class LevelSettings
    {
        GameplayType gameplayType;
        string levelName = "level01";
        string sceneryName = string.Empty;
        GameMode gameMode;
        GameDifficulty gameDifficulty;
        VehicleType vehicleType;
        LevelType levelType;
        
        /// <summary>
        /// Enum fields start at 0; if 0 is not a member, the first value from Enum.GetValues is
        /// used instead, so the stored vehicle and mode name a defined member unless the enum is
        /// empty.
        /// </summary>
        public LevelSettings()
        {
            gameDifficulty = GameDifficulty.Normal;
            
            if (!Enum.IsDefined(typeof(VehicleType), vehicleType))
            {
                vehicleType = GetFirstDefinedEnum<VehicleType>();
            }
            
            if (!Enum.IsDefined(typeof(GameMode), gameMode))
            {
                gameMode = GetFirstDefinedEnum<GameMode>();
            }
            
            GameConfigDataManager.Instance.LoadGameModeConfig(gameMode);
        }
        
        /// <summary>
        /// Copies fields directly, so no events fire and no config is loaded; gameplayType and
        /// event subscribers are not carried over.
        /// </summary>
        public LevelSettings(LevelSettings levelSettings)
        {
            levelName = levelSettings.levelName;
            sceneryName = levelSettings.sceneryName;
            vehicleType = levelSettings.vehicleType;
            levelType = levelSettings.levelType;
            gameMode = levelSettings.gameMode;
            gameDifficulty = levelSettings.gameDifficulty;
        }
        
        /// <summary>
        /// Unlike the other setters, this raises only its own event and not OnSettingChanged.
        /// </summary>
        public GameplayType GameplayType
        {
            set
            {
                gameplayType = value;
                OnGameplayTypeChanged(gameplayType);
            }
            get { return gameplayType; }
        }

        public string LevelName{
            get{ return levelName; }
            set{
                levelName = value;
                OnSettingChanged();
            }
        }

        /// <summary>
        /// The setter's value is returned only when the mode config supplies no scenery.
        /// </summary>
        public string SceneryName{
            get { return GetSceneryName(); }
            set{
                sceneryName = value;
                OnSettingChanged();
            }
        }

        public GameMode GameMode{
            get { return gameMode; }
            set{
                gameMode = value;
                
                // The config is loaded before either event is raised, so handlers run after the
                // load.
                GameConfigDataManager.Instance.LoadGameModeConfig(gameMode);
                
                OnGameModeChanged(value);
                OnSettingChanged();
            }
        }

        public VehicleType VehicleType{
            get { return GetVehicleType(); }
            set{
                vehicleType = value;
                OnVehicleTypeChanged(value);
                OnSettingChanged();
            }
        }

        public LevelType LevelType{
            get { return levelType; }
            set{
                levelType = value;
                OnLevelTypeChanged(value);
                OnSettingChanged();
            }
        }

        public GameDifficulty GameDifficulty{
            get { return gameDifficulty; }
            set{
		        gameDifficulty = value;
                OnGameDifficultyChanged(value);
                OnSettingChanged();
            }
        }

	    /// <summary>
	    /// Example: if the entry for "level01" has an empty SceneryName but the mode config has
	    /// one, the mode's scenery is returned; with a null ModeConfig the stored field is
	    /// returned.
	    /// </summary>
	    string GetSceneryName()
	    {
	        GameModeConfig modeConfig = GameConfigDataManager.Instance.ModeConfig;

	        if (modeConfig != null)
	        {
	            ModeLevelConfig levelConfig;

	            if (modeConfig.LevelsConfig != null &&
	                modeConfig.LevelsConfig.TryGetValue(LevelName, out levelConfig) &&
	                !string.IsNullOrEmpty(levelConfig.SceneryName))
	            {
	                return levelConfig.SceneryName;
	            }
	            
	            if (!string.IsNullOrEmpty(modeConfig.SceneryName))
	            {
	                return modeConfig.SceneryName;
	            }
	        }
	        
	        return sceneryName;
	    }

        /// <summary>
        /// Same order as GetSceneryName, but a config value counts only if it is a defined
        /// VehicleType member, so an undefined value falls through to the next source.
        /// </summary>
        VehicleType GetVehicleType()
	    {
	        GameModeConfig modeConfig = GameConfigDataManager.Instance.ModeConfig;

	        if (modeConfig != null)
	        {
	            ModeLevelConfig levelConfig;

	            if (modeConfig.LevelsConfig != null &&
	                modeConfig.LevelsConfig.TryGetValue(LevelName, out levelConfig) &&
	                Enum.IsDefined(typeof(VehicleType), levelConfig.VehicleType))
	            {
	                return levelConfig.VehicleType;
	            }
	            
	            if (Enum.IsDefined(typeof(VehicleType), modeConfig.VehicleType))
	            {
	                return modeConfig.VehicleType;
	            }
	        }
	        
	        return vehicleType;
	    }

        /// <summary>
        /// Enum.GetValues orders members by unsigned magnitude, so this picks the first in that
        /// order; an enum with no members gives default(T), which is 0.
        /// </summary>
        private T GetFirstDefinedEnum<T>() where T : struct
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
            
            Array array = Enum.GetValues(typeof(T));

            if (array.Length > 0)
            {
                return (T)array.GetValue(0);
            }
            
            return default(T);
        }

        /// <summary>
        /// The mode is found by the name "Sandbox" and compared numerically, so any mode whose
        /// value is at or above it counts; e.g. with Sandbox = 3, mode 4 returns true. Without such
        /// a member it returns false.
        /// </summary>
        public bool IsModeSandbox()
        {
            if (Enum.IsDefined(typeof(GameMode), "Sandbox"))
            {
                var sandboxGameModeValue = (GameMode)Enum.Parse(typeof(GameMode), "Sandbox");
                
                return GameMode >= sandboxGameModeValue;
            }
            
            return false;
        }
        

        #region events
        /// <summary>
        /// Each On method checks for subscribers before invoking; setters raise these after storing
        /// the value, even when the value did not change.
        /// </summary>
        public event Action<GameplayType> GameplayTypeChanged;
        void OnGameplayTypeChanged( GameplayType gameType ) {
            if( GameplayTypeChanged != null )
                GameplayTypeChanged( gameType );
        }

        public event Action<GameMode> GameModeChanged;
        void OnGameModeChanged( GameMode gameMode ) {
            if( GameModeChanged != null )
                GameModeChanged( gameMode );
        }
        
        public event Action<VehicleType> VehicleTypeChanged;
        void OnVehicleTypeChanged( VehicleType vehicleType ) {
            if( VehicleTypeChanged != null )
                VehicleTypeChanged( vehicleType );
        }
        
        public event Action<LevelType> LevelTypeChanged;
        void OnLevelTypeChanged( LevelType levelType ) {
            if( LevelTypeChanged != null )
                LevelTypeChanged( levelType );
        }

        public event Action<GameDifficulty> GameDifficultyChanged;
        void OnGameDifficultyChanged( GameDifficulty gameDifficulty ) {
            if( GameDifficultyChanged != null )
                GameDifficultyChanged( gameDifficulty );
        }
        
        void OnSettingChanged() {
        }
        #endregion
    }
}
