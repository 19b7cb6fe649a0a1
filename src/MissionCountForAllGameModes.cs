/*
 * Shows a completed/total mission count summed across every configured game mode except Sandbox,
 * for the current difficulty and each mode's own vehicle type. Awake subscribes Refresh to
 * settings changes, score reloads and the end of a game, then refreshes once; OnDestroy removes
 * the same handlers.
 */
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.GameConfiguration;
using ParkingGame.Scoring;
using Settings;
using System.Collections.Generic;
using UnityEngine;

public class MissionCountForAllGameModes : MonoBehaviour
{
	public exSpriteFont title;

	public string titleAppendix = string.Empty;

	private GameMode gameMode;

	private GameDifficulty gameDifficulty;

	private VehicleType vehicleType;

	private List<LevelScoreData> modeScores;

	private void Awake()
	{
		GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged;
		GameSettings.Instance.levelSettings.GameDifficultyChanged += HandleGameDifficultyChanged;
		GameSettings.Instance.levelSettings.VehicleTypeChanged += HandleVehicleTypeChanged;
		LevelScoreDataManager.Instance.ScoreReloadHandler += Refresh;
		// GameManager may not exist yet; if so, the GameFinished subscription waits for its
		// InstanceInit event.
		if (!GameManager.Instance)
		{
			GameManager.InstanceInit += HandleGameManagerInstanceInit;
		}
		else
		{
			HandleGameManagerInstanceInit();
		}
		Refresh();
	}

	private void HandleGameManagerInstanceInit()
	{
		GameManager.Instance.GameFinished += HandleGameFinished;
	}

	private void OnDestroy()
	{
		if (GameSettings.Instance != null)
		{
			GameSettings.Instance.levelSettings.VehicleTypeChanged -= HandleVehicleTypeChanged;
			GameSettings.Instance.levelSettings.GameDifficultyChanged -= HandleGameDifficultyChanged;
			GameSettings.Instance.levelSettings.GameModeChanged -= HandleGameModeChanged;
		}
		if ((bool)GameManager.Instance)
		{
			GameManager.Instance.GameFinished -= HandleGameFinished;
		}
		GameManager.InstanceInit -= HandleGameManagerInstanceInit;
		LevelScoreDataManager.Instance.ScoreReloadHandler -= Refresh;
	}

	private void HandleGameFinished()
	{
		Refresh();
	}

	private void HandleGameModeChanged(GameMode obj)
	{
		Refresh();
	}

	private void HandleVehicleTypeChanged(VehicleType obj)
	{
		Refresh();
	}

	private void HandleGameDifficultyChanged(GameDifficulty obj)
	{
		Refresh();
	}

	private void Refresh()
	{
		int completedCount = 0;
		int missionCount = 0;
		foreach (KeyValuePair<GameMode, GameModeConfig> modeConfig in GameConfigDataManager.Instance.Config.ModeConfigs)
		{
			if (modeConfig.Key != GameMode.Sandbox)
			{
				// The vehicle type comes from the mode config, not from the selected vehicle; a
				// null list adds nothing to either count.
				List<LevelScoreData> list = LevelScoreDataManager.Instance.LoadModeScores(modeConfig.Key, GameSettings.Instance.levelSettings.GameDifficulty, modeConfig.Value.VehicleType);
				if (list != null)
				{
					foreach (LevelScoreData item in list)
					{
						missionCount++;
						// A level counts as completed only when its LevelState is nonzero and it
						// earned at least one star.
						if (item.LevelState != 0 && item.StarCount > 0)
						{
							completedCount++;
						}
					}
				}
			}
		}
		// Example: 4 completed of 30 gives "4/30" followed by titleAppendix.
		title.text = (completedCount + "/" + missionCount + titleAppendix);
		title.Commit();
	}
}
