using System.Collections.Generic;
using ParkingGame.GameConfiguration;

namespace ParkingGame.Levels
{
	/// <summary>
	/// The level names of each mode, from the game configuration, sorted by name. Score slot i
	/// belongs to level i of this list.
	/// </summary>
	public class LevelDataManager
	{
		private static LevelDataManager instance;

		private Dictionary<GameMode, string[]> levelLists = new Dictionary<GameMode, string[]>();

		public static LevelDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LevelDataManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Empty for a mode without config.
		/// </summary>
		public string[] GetLevelList(GameMode gameMode)
		{
			string[] levelList;

			if (!levelLists.TryGetValue(gameMode, out levelList))
			{
				List<string> levels = new List<string>();
				GameModeConfig modeConfig;

				if (GameConfigDataManager.Instance.Config.ModeConfigs.TryGetValue(gameMode, out modeConfig))
				{
					levels.AddRange(modeConfig.LevelsConfig.Keys);
					// The same order LevelScoreDataManager gives the level configs.
					levels.Sort((x, y) => x.CompareTo(y));
				}

				levelList = levels.ToArray();
				levelLists[gameMode] = levelList;
			}

			return levelList;
		}
	}
}
