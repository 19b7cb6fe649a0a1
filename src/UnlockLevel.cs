/*
 * Unlocks a single mission through a watched video ad, or all missions through a purchase, and can
 * then load the unlocked mission. OpenMenu stores the 1-based level number and the auto-load flag
 * before the menu opens. Both buttons attach purchase handlers, and the single-level button also
 * subscribes to the ad outcome events. A completed ad or a successful purchase starts
 * WaitAndUnlock, which unlocks, closes the menu and may load the game scene; a failed or canceled
 * ad closes this menu and opens a notice menu.
 */
using IAP;
using ParkingGame;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using Settings;
using System.Collections;
using UnityEngine;

public class UnlockLevel : MonoBehaviour
{
	public exSpriteFont missionName;

	public string menuName = "UnlockLevel";

	public Button unlockLevel;

	public Button unlockAllLevels;

	private string unlockOneText = "UNLOCK MISSION";

	private int levelID;

	public int LevelID => levelID;

	private bool autoLoadAfterUnlock;

	private static UnlockLevel instance;

	/// <summary>
	/// Found lazily with a scene search on first access and cached until that object is destroyed.
	/// </summary>
	public static UnlockLevel Instance
	{
		get
		{
			if ((Object)instance == (Object)null)
			{
				instance = (Object.FindObjectOfType(typeof(UnlockLevel)) as UnlockLevel);
			}
			return instance;
		}
	}

	private void Start()
	{
		if ((Object)unlockLevel != (Object)null)
		{
			unlockLevel.ButtonUp += HandleUnlockLevelButtonPressed;
		}
		if ((Object)unlockAllLevels != (Object)null)
		{
			unlockAllLevels.ButtonUp += HandleUnlockAllLevelsButtonPressed;
		}
		// Registers this menu name with the ad system for the unlock-level variant; OnDestroy
		// removes it.
		VideoAdRequest.RegisterVideoAdMenu(menuName, VideoAdRequest.VideoAdVariant.UNLOCK_LEVEL);
	}

	private void OnDestroy()
	{
		if ((Object)unlockLevel != (Object)null)
		{
			unlockLevel.ButtonUp -= HandleUnlockLevelButtonPressed;
		}
		if ((Object)unlockAllLevels != (Object)null)
		{
			unlockAllLevels.ButtonUp -= HandleUnlockAllLevelsButtonPressed;
		}
		VideoAdRequest.RemoveVideoAdMenu(menuName);
		ChangeInAppHAndlersAttachment(attachmentState: false);
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
	}

	private void HandleUnlockAllLevelsButtonPressed(Button obj)
	{
		ChangeInAppHAndlersAttachment(attachmentState: true);
		IAP.StoreManager.Instance.TryPurchuase(IAPItemID.iap_level_all);
	}

	private void HandleUnlockLevelButtonPressed(Button obj)
	{
		// Purchase handlers are attached on this path too, so a purchase success reported
		// meanwhile also reaches WaitAndUnlock.
		ChangeInAppHAndlersAttachment(attachmentState: true);
		VideoAdRequest.VideoAdCycleCompleted += HandleVideoAdCycleCompleted;
		VideoAdRequest.VideoAdCycleCanceled += HandleVideoAdCycleCanceled;
		VideoAdRequest.VideoAdCycleFailed += HandleVideoAdCycleFailed;
		VideoAdRequest.ShowVideoAdOnly(VideoAdRequest.VideoAdVariant.UNLOCK_LEVEL);
	}

	private void HandleVideoAdCycleFailed(VideoAdRequest.VideoAdVariant videoAdVariant)
	{
		// Every outcome handler detaches all three, so only the first outcome of a request is
		// handled.
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
		MenuManager.Instance.CloseMenu(menuName);
		MenuManager.Instance.OpenMenu("VideoAdNotAvailableMenu", true);
	}

	private void HandleVideoAdCycleCanceled(VideoAdRequest.VideoAdVariant videoAdVariant)
	{
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
		MenuManager.Instance.CloseMenu(menuName);
		MenuManager.Instance.OpenMenu("VideoAdCanceledMenu", true);
	}

	private void HandleVideoAdCycleCompleted(VideoAdRequest.VideoAdVariant videoAdVariant)
	{
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
		// No item ID is passed, so WaitAndUnlock takes the single-level branch.
		StartCoroutine(WaitAndUnlock());
	}

	public void OpenMenu(int levelID)
	{
		OpenMenu(levelID, autoLoadAfterUnlock: false);
	}

	public void OpenMenu(int levelID, bool autoLoadAfterUnlock)
	{
		this.levelID = levelID;
		this.autoLoadAfterUnlock = autoLoadAfterUnlock;
		if ((Object)missionName != (Object)null)
		{
			// Example: level 7 shows "UNLOCK MISSION 7 FOR".
			missionName.text = unlockOneText + " " + levelID + " FOR";
		}
		MenuManager.Instance.OpenMenu("UnlockLevel", true);
	}

	public void ChangeInAppHAndlersAttachment(bool attachmentState)
	{
		if (attachmentState)
		{
			// The success and fail handlers both call this with false, so one attachment lasts for
			// one purchase result.
			StoreManager.Instance.InAppPurchuaseSuccess += HandleStoreManagerInstanceInAppPurchuaseSuccess;
			StoreManager.Instance.InAppPurchuaseFail += HandleStoreManagerInstanceInAppPurchuaseFail;
		}
		else
		{
			StoreManager.Instance.InAppPurchuaseSuccess -= HandleStoreManagerInstanceInAppPurchuaseSuccess;
			StoreManager.Instance.InAppPurchuaseFail -= HandleStoreManagerInstanceInAppPurchuaseFail;
		}
	}

	private void HandleStoreManagerInstanceInAppPurchuaseFail(string obj)
	{
		ChangeInAppHAndlersAttachment(attachmentState: false);
	}

	private void HandleStoreManagerInstanceInAppPurchuaseSuccess(string iapID)
	{
		ChangeInAppHAndlersAttachment(attachmentState: false);
		StartCoroutine(WaitAndUnlock(iapID));
	}

	private IEnumerator WaitAndUnlock(string iapID = null)
	{
		// Waits two frames before unlocking.
		yield return StartCoroutine(ParkingGame.Util.WaitForFrames(2));
		if (iapID == IAPItemID.iap_level_all.ToString())
		{
			LevelScoreDataManager.Instance.UnlockAllLevels();
			MenuManager.Instance.CloseMenu(menuName);
		}
		else
		{
			// levelID is 1-based, so level 3 unlocks index 2 for the current mode, difficulty and
			// vehicle.
			LevelScoreDataManager.Instance.UnlockLevel(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, GameSettings.Instance.levelSettings.VehicleType, levelID - 1);
			MenuManager.Instance.CloseMenu(menuName);
		}
		// One more frame passes before the level may be loaded.
		yield return null;
		if (autoLoadAfterUnlock)
		{
			string levelName = string.Empty;
			string[] levelList = LevelDataManager.Instance.GetLevelList(GameSettings.Instance.levelSettings.GameMode);
			int levelIndex = levelID - 1;
			// Example: levelID 3 uses index 2; the name is used only if that index is within the
			// mode's level list and its state is nonzero, otherwise it stays empty.
			if (levelIndex < levelList.Length && LevelScoreDataManager.Instance.LoadModeScores(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, GameSettings.Instance.levelSettings.VehicleType)[levelIndex].LevelState != 0)
			{
				levelName = levelList[levelID - 1];
			}
			GameSettings.Instance.levelSettings.GameplayType = GameplayType.SinglePlayer;
			GameSettings.Instance.levelSettings.LevelName = levelName;
			// The game scene loads as single player with the chosen level name.
			LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
		}
	}
}
