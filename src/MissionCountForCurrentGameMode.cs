/*
 * Shows completed/total missions for the selected mode, difficulty and vehicle, and shows the one
 * child image named after that vehicle type. Awake subscribes to setting changes and the end of a
 * game, indexes the images by child name with all of them hidden, then refreshes. Each event
 * reruns Refresh, which reloads the scores and switches the image only when the vehicle changed.
 */
using System.Collections.Generic;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using Settings;
using System;
using UnityEngine;

public class MissionCountForCurrentGameMode : MonoBehaviour
{
	public exSpriteFont title;

	public string titleAppendix = string.Empty;

	public Transform imagesParent;

	private GameMode gameMode;

	private GameDifficulty gameDifficulty;

	private VehicleType vehicleType;

	/// <summary>
	/// Starts at -1 so the first Refresh with a different selected type switches the image.
	/// </summary>
	private VehicleType currentVehicleType = (VehicleType)(-1);

	private Dictionary<VehicleType, GameObject> images;

	private List<LevelScoreData> modeScores;

	private void Awake()
	{
		GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged;
		GameSettings.Instance.levelSettings.GameDifficultyChanged += HandleGameDifficultyChanged;
		GameSettings.Instance.levelSettings.VehicleTypeChanged += HandleVehicleTypeChanged;
		if (!GameManager.Instance)
		{
			GameManager.InstanceInit += HandleGameManagerInstanceInit;
		}
		else
		{
			HandleGameManagerInstanceInit();
		}
		if ((bool)imagesParent)
		{
			images = new Dictionary<VehicleType, GameObject>();
			foreach (Transform item in imagesParent)
			{
				// Child names must match a VehicleType name exactly; unmatched children only log a
				// warning, and two children with the same name make Add throw.
				if (Enum.IsDefined(typeof(VehicleType), item.gameObject.name))
				{
					images.Add((VehicleType)Enum.Parse(typeof(VehicleType), item.gameObject.name), item.gameObject);
				}
				else
				{
					Debug.LogWarning("Image \"" + item.gameObject.name + "\": VehicleType missing");
				}
				// Every child is hidden here, matched or not; Refresh later shows one of them.
				item.gameObject.SetActive(value: false);
			}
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
	}

	private void HandleGameFinished()
	{
		Refresh();
	}

	private void HandleGameModeChanged(GameMode obj)
	{
		Refresh();
	}

	private void HandleGameDifficultyChanged(GameDifficulty obj)
	{
		Refresh();
	}

	private void HandleVehicleTypeChanged(VehicleType obj)
	{
		Refresh();
	}

	private void Refresh()
	{
		gameMode = GameSettings.Instance.levelSettings.GameMode;
		gameDifficulty = GameSettings.Instance.levelSettings.GameDifficulty;
		vehicleType = GameSettings.Instance.levelSettings.VehicleType;
		modeScores = LevelScoreDataManager.Instance.LoadModeScores(gameMode, gameDifficulty, vehicleType);
		int completedCount = 0;
		foreach (LevelScoreData modeScore in modeScores)
		{
			// Completed means a nonzero LevelState and at least one star.
			if (modeScore.LevelState != 0 && modeScore.StarCount > 0)
			{
				completedCount++;
			}
		}
		if (images != null && vehicleType != currentVehicleType)
		{
			// A missing key leaves value null, so nothing is hidden or shown for that type.
			images.TryGetValue(currentVehicleType, out GameObject value);
			if ((bool)value)
			{
				value.SetActive(value: false);
			}
			currentVehicleType = vehicleType;
			value = null;
			images.TryGetValue(currentVehicleType, out value);
			if ((bool)value)
			{
				value.SetActive(value: true);
			}
		}
		// The total is the number of score entries loaded; for example, 5 completed of 12 shows
		// "5/12" followed by titleAppendix.
		title.text = (completedCount + "/" + modeScores.Count + titleAppendix);
		title.Commit();
	}
}
