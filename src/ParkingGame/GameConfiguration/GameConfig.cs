using System.Collections.Generic;

namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// The game's configuration: the modes in menu order with their levels, and how runs are
	/// scored and timed.
	/// </summary>
	public class GameConfig
	{
		public GameConfig()
		{
			ModeConfigs = new Dictionary<GameMode, GameModeConfig>();
			GameModeOrder = new GameMode[0];
			TimeSettings = new TimeSettings();
		}

		public Dictionary<GameMode, GameModeConfig> ModeConfigs { get; set; }

		public GameMode[] GameModeOrder { get; set; }

		public ScoringMode ScoringMode { get; set; }

		public TimeSettings TimeSettings { get; set; }

		public bool EndGameAtCrash { get; set; }

		/// <summary>
		/// The level's scenery, else the mode's. False when neither is set.
		/// </summary>
		public bool TryGetSceneryName(GameMode gameMode, string levelName, out string sceneryName)
		{
			sceneryName = null;
			GameModeConfig modeConfig;

			if (!ModeConfigs.TryGetValue(gameMode, out modeConfig))
			{
				return false;
			}

			ModeLevelConfig levelConfig;

			if (modeConfig.LevelsConfig.TryGetValue(levelName, out levelConfig) && !string.IsNullOrEmpty(levelConfig.SceneryName))
			{
				sceneryName = levelConfig.SceneryName;
			}
			else if (!string.IsNullOrEmpty(modeConfig.SceneryName))
			{
				sceneryName = modeConfig.SceneryName;
			}

			return sceneryName != null;
		}

		/// <summary>
		/// A parameter of the mode.
		/// </summary>
		public bool TryGetCustomParameter(GameMode gameMode, string key, out object value)
		{
			value = null;
			GameModeConfig modeConfig;

			return ModeConfigs.TryGetValue(gameMode, out modeConfig) && modeConfig.CustomParameters.TryGetValue(key, out value);
		}

		/// <summary>
		/// A parameter of the level, else of the mode.
		/// </summary>
		public bool TryGetCustomParameter(GameMode gameMode, string levelName, string key, out object value)
		{
			value = null;
			GameModeConfig modeConfig;

			if (!ModeConfigs.TryGetValue(gameMode, out modeConfig))
			{
				return false;
			}

			ModeLevelConfig levelConfig;

			if (modeConfig.LevelsConfig.TryGetValue(levelName, out levelConfig) && levelConfig.CustomParameters.TryGetValue(key, out value))
			{
				return true;
			}

			return modeConfig.CustomParameters.TryGetValue(key, out value);
		}
	}
}
