/*
 * Shows completed/total missions of the current mode and difficulty for one vehicle, or a locked
 * state when that vehicle's purchase is not owned. Start takes the vehicle type from this object
 * or a parent, looks up its purchase item, refreshes, and then subscribes to mode, difficulty,
 * purchase and score-reload events, all of which end in Refresh.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ParkingGame.Scoring;
using ParkingGame.Gameplay;
using ParkingGame.GameConfiguration;
using Settings;
using UnityEngine;
using IAP;

public class MissionCountForSpecifiedVehicle : MonoBehaviour
{
	public GameObject stateUnlocked;

	public GameObject stateLocked;

	public exSpriteFont spriteText;

	private VehicleType vehicleType = (VehicleType)(-1);

	private IAPItemID iap = (IAPItemID)(-1);

	private int passedLevels;

	private int totalLevels;

	private void Awake()
	{
	}

	private void Start()
	{
		if (vehicleType == (VehicleType)(-1) && (bool)GetComponent<GarageVehicleTypeID>())
		{
			vehicleType = GetComponent<GarageVehicleTypeID>().vehicleType;
		}
		if (vehicleType == (VehicleType)(-1) && (bool)base.transform.GetComponentInParent<GarageVehicleTypeID>())
		{
			vehicleType = GetComponentInParent<GarageVehicleTypeID>().vehicleType;
		}
		// A vehicle with no purchase keeps iap at -1, so its card is never shown locked.
		if (!IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out iap))
		{
			iap = (IAPItemID)(-1);
		}
		Refresh();
		GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged;
		GameSettings.Instance.levelSettings.GameDifficultyChanged += HandleGameDifficultyChanged;
		StoreManager.Instance.InAppPurchuaseSuccess += HandleInAppPurchuaseSuccess;
		LevelScoreDataManager.Instance.ScoreReloadHandler += HandleScoresReloaded;
	}

	public void SetGarageVehicle(VehicleType vt)
	{
		// The purchase item found in Start is kept; only the counted vehicle changes.
		vehicleType = vt;
		Refresh();
	}

	private void Refresh()
	{
		// An iap of -1 is not a defined item, so the lock check is skipped.
		if (Enum.IsDefined(typeof(IAPItemID), iap) && !StoreManager.Instance.ItemOrDependenciesPurchaseCheck(iap))
		{
			stateUnlocked.SetActive(value: false);
			stateLocked.SetActive(value: true);
			// The locked state returns before counting, leaving the text as it was.
			return;
		}
		Calculate();
		spriteText.text = passedLevels + "/" + totalLevels;
		spriteText.Commit();
		stateLocked.SetActive(value: false);
		stateUnlocked.SetActive(value: true);
	}

	private void Calculate()
	{
		totalLevels = 0;
		passedLevels = 0;
		LevelScoreData[] scores = LevelScoreDataManager.Instance.LoadModeScores(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, vehicleType).ToArray();
		var levelConfigs = ParkingGame.GameConfiguration.GameConfigDataManager.Instance.Config.ModeConfigs[GameSettings.Instance.levelSettings.GameMode].LevelsConfig.ToArray();
		// Level configs are sorted by key using string comparison, and position i in this order is
		// used as the index into scores.
		Array.Sort(levelConfigs, delegate(KeyValuePair<string, ModeLevelConfig> x, KeyValuePair<string, ModeLevelConfig> y)
		{
			return x.Key.CompareTo(y.Key);
		});
		for (int i = 0; i < levelConfigs.Length; i++)
		{
			// Only levels configured for this vehicle count; completed means a nonzero LevelState
			// and at least one star.
			if (levelConfigs[i].Value.VehicleType == vehicleType)
			{
				totalLevels++;
				if (scores[i].LevelState != 0 && scores[i].StarCount > 0)
				{
					passedLevels++;
				}
			}
		}
	}

	private void HandleScoresReloaded()
	{
		IAPItemID IAPItemId;
		bool flag = IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out IAPItemId);
		if (flag)
		{
			LevelState levelState = LevelState.Locked;
			try
			{
				// Reads the score at index vehicleType times 5; any exception, such as an
				// out-of-range index, is logged and the state stays Locked.
				levelState = LevelScoreDataManager.Instance.LoadModeScores(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, vehicleType)[(int)vehicleType * 5].LevelState;
			}
			catch (System.Exception)
			{
				Debug.LogError("levelState not defined");
			}
			// If that level is open but the item is not owned, the item is unlocked through the
			// store without a purchase.
			if (levelState != 0 && !StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemId))
			{
				StoreManager.Instance.ForceUnlockFakeIAP(IAPItemId);
			}
		}
		Refresh();
	}

	private void HandleGameDifficultyChanged(GameDifficulty obj)
	{
		Refresh();
	}

	private void HandleGameModeChanged(GameMode obj)
	{
		Refresh();
	}

	private void HandleInAppPurchuaseSuccess(string obj)
	{
		Refresh();
	}

	private void OnDestroy()
	{
		LevelScoreDataManager.Instance.ScoreReloadHandler -= HandleScoresReloaded;
		StoreManager.Instance.InAppPurchuaseSuccess -= HandleInAppPurchuaseSuccess;
		GameSettings.Instance.levelSettings.GameDifficultyChanged -= HandleGameDifficultyChanged;
		GameSettings.Instance.levelSettings.GameModeChanged -= HandleGameModeChanged;
	}
}
