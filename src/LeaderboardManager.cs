/*
 * Maps each game difficulty to a leaderboard name whose enum text serves as the leaderboard ID,
 * then reports scores and opens leaderboard views through PluginManager. Instance creates one
 * shared object on first read, and the constructor fills the difficulty map that every ID lookup
 * reads. All public ID builders end in the private two-argument CreateLeaderboardID, whose result
 * depends on difficulty alone. The ShowLeaderboard overloads all end in the string overload, where
 * null opens the general leaderboards view.
 */
using System.Collections.Generic;
using Settings;
using UnityEngine;

public class LeaderboardManager
{
	/// <summary>
	/// Inclusive range test: with min 1 and max 3, the values 1 and 3 pass and 4 fails.
	/// </summary>
	public class IntConstrains
	{
		public int min;

		public int max;

		public bool IsConstrained(int value)
		{
			return value >= min && value <= max;
		}
	}

	public enum LeaderboardName
	{
		leaderboard_Normal = 0, 
		leaderboard_Kids = 1, 
		leaderboard_Fun = 2, 
		leaderboard_Baby = 3
	}

	private readonly Dictionary<GameDifficulty, LeaderboardName> difficultyLeaderboards;

	/// <summary>
	/// Filled on the first read of Instance; calling the public constructor directly makes a
	/// separate object with its own map.
	/// </summary>
	private static LeaderboardManager instance;

	public static LeaderboardManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LeaderboardManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each difficulty can be listed only once here.
	/// </summary>
	public LeaderboardManager()
	{
		Dictionary<GameDifficulty, LeaderboardName> dictionary = new Dictionary<GameDifficulty, LeaderboardName>();
		dictionary.Add(GameDifficulty.Normal, LeaderboardName.leaderboard_Normal);
		dictionary.Add(GameDifficulty.Kids, LeaderboardName.leaderboard_Kids);
		dictionary.Add(GameDifficulty.Fun, LeaderboardName.leaderboard_Fun);
		dictionary.Add(GameDifficulty.Baby, LeaderboardName.leaderboard_Baby);
		difficultyLeaderboards = dictionary;
	}

	public void RegisterScore(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType carType, string levelName, int score)
	{
		PluginManager.ReportScore(score, CreateLeaderboardID(gameMode, gameDifficulty, carType, levelName));
	}

	public void ShowLeaderboard()
	{
		ShowLeaderboard(null);
	}

	public void ShowLeaderboard(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType carType, string levelName)
	{
		ShowLeaderboard(CreateLeaderboardID(gameMode, gameDifficulty, carType, levelName));
	}

	/// <summary>
	/// A null ID selects the view of all leaderboards rather than a single board.
	/// </summary>
	public void ShowLeaderboard(string leaderboardID)
	{
		if (leaderboardID == null)
		{
			PluginManager.ShowLeaderboards();
		}
		else
		{
			PluginManager.ShowLeaderboard(leaderboardID.ToString());
		}
	}

	public string GetSectionName(string levelName, GameMode gameMode)
	{
		return "Desert";
	}

	public string GetCurrentLeaderboardID()
	{
		return CreateLeaderboardID(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, GameSettings.Instance.levelSettings.VehicleType, GameSettings.Instance.levelSettings.LevelName);
	}

	/// <summary>
	/// Mode, vehicle and level do not affect the ID, so Kids difficulty with any other arguments
	/// gives "leaderboard_Kids".
	/// </summary>
	public string CreateLeaderboardID(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType carType, string levelName)
	{
		return CreateLeaderboardID(gameDifficulty, carType);
	}

	public bool IsLeaderboardsAvailable()
	{
		return PluginManager.IsFunctionalityEnable(PMFunctionality.Leaderboards);
	}

	/// <summary>
	/// Enum ToString yields the member name as the ID; a difficulty missing from the map falls back
	/// to "leaderboard_Normal".
	/// </summary>
	private string CreateLeaderboardID(GameDifficulty gameDifficulty, VehicleType carType)
	{
		if (difficultyLeaderboards.TryGetValue(gameDifficulty, out LeaderboardName value))
		{
			return value.ToString();
		}
		return LeaderboardName.leaderboard_Normal.ToString();
	}
}
