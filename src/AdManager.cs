/*
 * Wraps the PluginManager ad calls in static methods and re-raises the plugin's video and
 * fullscreen outcomes as static events of this class. InitStatic subscribes one shared instance's
 * handlers to the plugin and to GameManager.InstanceInit, and each new GameManager then gets level
 * handlers attached. Loading a level sets the shared adsBlocked flag. Finishing a level clears it,
 * counts failed levels toward an end-of-game fullscreen ad, then picks a custom or normal banner.
 * Fullscreen requests pass through ShowAdsCheck unless the caller forces them.
 */
using System;
using System.Collections;
using ParkingGame.Gameplay;
using PluginAgents;
using UnityEngine;

/// <summary>
/// Ad helper over the plugin: shows video and fullscreen ads and raises their outcomes. The
/// end-of-level ad decision is handled here.
/// </summary>
public class AdManager {
	public static event Action VideoAdWatchingSuccess;

	/// <summary>
	/// Each On helper raises its event only when a handler is attached, so a plugin callback with
	/// no listeners does nothing.
	/// </summary>
	static void OnVideAdWatchingSuccess()
	{
		if (VideoAdWatchingSuccess != null)
			VideoAdWatchingSuccess();
	}

	public static event Action VideoAdWatchingCancel;

	static void OnVideoAdWatchingCancel()
	{
		if (VideoAdWatchingCancel != null)
			VideoAdWatchingCancel();
	}

	public static event Action VideoAdWatchingFailure;

	static void OnVideAdWatchingFailure()
	{
		if (VideoAdWatchingFailure != null)
			VideoAdWatchingFailure();
	}

	public static event Action FullscreenAdFailure;

	static void OnFullscreenAdFailure()
	{
		if (FullscreenAdFailure != null)
			FullscreenAdFailure();
	}

	public static event Action FullscreenAdEnded;

	static void OnFullscreenAdEnded()
	{
		if (FullscreenAdEnded != null)
			FullscreenAdEnded();
	}

	public static event Action MoreGamesOpen;

	static void OnMoreGamesOpen()
	{
		if (MoreGamesOpen != null)
			MoreGamesOpen();
	}

	static readonly AdManager instance;

	/// <summary>
	/// Set while a level is played, so no fullscreen ad interrupts it.
	/// </summary>
	static bool adsBlocked;

	static AdManager()
	{
		instance = new AdManager();
	}

	public AdManager()
	{
	}

	/// <summary>
	/// No plugin outcome reaches the static events until this runs. Each call adds the handlers
	/// again, so a second call makes every event fire twice.
	/// </summary>
	public static void InitStatic()
	{
		instance.initStatic();
	}

	private void initStatic()
	{
		PluginManager.VideoWatchedWithSuccessEvent += HandleVideoWatchedWithSuccessEvent;
		PluginManager.VideoWatchingCaneceledEvent += HandleVideoWatchingCaneceledEvent;
		PluginManager.FailWhileWathchingVideoEvent += HandleFailWhileWathchingVideoEvent;
		PluginManager.EndOfAdEvent += HandleEndOfAdEvent;
		PluginManager.AdFailEvent += HandleAdFailEvent;
		init();
	}

	public static void Init()
	{
	}

	void init()
	{
		GameManager.InstanceInit += InitGameManager;
	}

	/// <summary>
	/// Each level scene has its own GameManager, so the level handlers are attached to every new one.
	/// </summary>
	void InitGameManager()
	{
		GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		GameManager.Instance.GameFinished += HandleGameFinished;
	}
		
	void HandleEnableAllTouches()
	{
		DragObserver.BlockTouches = false;
	}

	void HandleDisableAllTouches()
	{
		DragObserver.BlockTouches = true;
	}

	IEnumerator WaitForEndOfFrameAndEnable()
	{
		for (int i = 0; i < 2; ++i)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	void HandleLoadSceneFinished (string obj)		
	{
	}

	void HandleMenuClosed(MenuWindow menu)
	{
	}
	
	void HandleMenuManagerInstanceMenuClose(MenuWindow menu)
	{
	}

	void HandleMenuManagerInstanceMenuOpen(MenuWindow menu)
	{
	}


	void HandleMenuManagerInstanceMenuOpened(MenuWindow menu)
	{
	}

	void HandleVideoWatchingCaneceledEvent()
	{
		OnVideoAdWatchingCancel();
	}

	void HandleFailWhileWathchingVideoEvent()
	{
		OnVideAdWatchingFailure();
	}

	/// <summary>
	/// The plugin's int argument is not passed on; VideoAdWatchingSuccess subscribers get a
	/// parameterless notification.
	/// </summary>
	void HandleVideoWatchedWithSuccessEvent(int value)
	{
		OnVideAdWatchingSuccess();
	}

	void HandleEndOfAdEvent()
	{
		OnFullscreenAdEnded();
	}

	void HandleAdFailEvent()
	{
		OnFullscreenAdFailure();
	}

	void HandleBackFromBackground()
	{
	}


	bool CanShowRateThisApp()
	{
		return false;
	}

	/// <summary>
	/// Fullscreen ads are shown only online, outside of play and without an ad-blocking purchase.
	/// </summary>
	public static bool ShowAdsCheck()
	{
		return !adsBlocked && HasInternet() && !IsAdBlockingInappPurchased();
	}

	static bool IsAdBlockingInappPurchased()
	{
		return false;
	}
	
	void HandleStoreManagerInstanceInAppPurchuaseSuccess(string obj)
	{
	}
	
	void TryBlockAdsAfterInappPurchase()
	{

	}
	
	public static void BlockAllAds()
	{
		adsBlocked = true;
	}
	
	public static void UnblockAllAds()
	{
		adsBlocked = false;
	}
	
	static bool HasInternet()
	{
		// Reports only whether a carrier or local network route exists; it does not confirm that a
		// request would succeed.
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void ShowMoreGames()
	{
	}

	public static bool IsMoreGamesAvailable()
	{
		return false;
	}

	public static void ShowFullScreen()
	{
		ShowFullScreen(FullScreenVariant.DEFAULT.ToString());
	}

	public static void ShowFullScreen(string variant)
	{
		ShowFullScreen(variant, false);
	}

	/// <summary>
	/// alwaysShow skips ShowAdsCheck.
	/// </summary>
	public static void ShowFullScreen(string variant, bool alwaysShow)
	{
		if (alwaysShow || ShowAdsCheck())
		{
			PluginManager.ShowFullScreenAd(variant);
		}
	}

	public static void ShowCachedFullScreenAdWithVariant(string variant)
	{
		ShowFullScreen(variant);
	}


	public static void CacheFullScreenAd(string variant)
	{

	}
	
	public static void CacheAllFullScreenAds()
	{

	}

	/// <summary>
	/// The outcome comes later through VideoAdWatchingSuccess, VideoAdWatchingCancel or
	/// VideoAdWatchingFailure.
	/// </summary>
	public static void ShowVideoAd(string variant)
	{
		PluginManager.ShowVideoAd(variant);
	}
	
	public static void ShowBanner()
	{

	}

	public static void ShowBannerWithVariant(string variant)
	{


	}

	public static void HideBanner()
	{

	}

	public static void ShowProperBannerIfPossible()
	{

	}

	static bool NoBannerBlockingMenuOpen()
	{
		return MenuManager.Instance.CurrentMenu == null || IsBannerBlockingMenu(MenuManager.Instance.CurrentMenu.name) == false;
	}
	
	static bool IsBannerBlockingMenu(string menuName)
	{
		return false;
	}

	void HandleLevelLoaded()
	{
		BlockAllAds();
	}

	void HandleGameFinished()
	{
		// Unblocking comes first so the end-of-level ad below can pass ShowAdsCheck; while
		// adsBlocked is set the fullscreen request would be refused.
		UnblockAllAds();
		var gameManager = ParkingGame.Gameplay.GameManager.Instance;
		// Only failed levels of the Level gameplay type count toward the end-of-game ad; every
		// result still reaches the banner choice below.
		if (gameManager.GameResult == GameResult.Failed && Settings.GameSettings.Instance.levelSettings.GameplayType == GameplayType.Level)
		{
			string crashCountSinceAdName = PrefNamesInt.CrashCountSinceAd.ToString();
			int crashCountSinceAd = RemotePrefsAgent.GetInt(crashCountSinceAdName);
			crashCountSinceAd++;
			RemotePrefsAgent.SetInt(crashCountSinceAdName, crashCountSinceAd);
			int endGameAdInterval;
			
			// A missing or non-numeric parameter falls back to 3, and an interval of 1 or less
			// shows the ad on every failed level.
			if (int.TryParse(PluginManagerUtil.GetRemoteParameter(RemoteParamName.END_GAME_AD_INTERVAL), out endGameAdInterval) == false)
			{
				endGameAdInterval = 3;
			}

				
			// With interval 3, failed levels push the stored count to 1, 2 and then 3, and the
			// third shows the DEFAULT fullscreen ad. The count is reset to 0 whether or not
			// ShowAdsCheck lets that ad through.
			if (crashCountSinceAd >= endGameAdInterval)
			{
				AdManager.ShowCachedFullScreenAdWithVariant(FullScreenVariant.DEFAULT.ToString());
				RemotePrefsAgent.SetInt(crashCountSinceAdName, 0);
			}
		}	

		// When a ShowInMode instance exists, the custom element may replace the banner; otherwise
		// the normal banner path runs directly.
		if (ShowInMode.Instance != null)
		{
			ShowCustomOrNormalBanner();
		}
		else
		{
			AdManager.ShowProperBannerIfPossible();
		}
	}

	void ShowCustomOrNormalBanner()
	{
		// While ShowAdsCheck fails, nothing is shown and no play is counted.
		if (AdManager.ShowAdsCheck())
		{
			// The per-GameMode play count advances only when NotInstalledIDs has entries;
			// otherwise the normal banner is requested straight away.
			if(InstalledAppsBase.Instance.NotInstalledIDs != null && InstalledAppsBase.Instance.NotInstalledIDs.Length > 0)
			{
				string playsCountKeyName = "PLAYS_INTERVAL_PER_MODE_" + Settings.GameSettings.Instance.levelSettings.GameMode.ToString();
				int playsCount = PluginAgents.RemotePrefsAgent.GetInt(playsCountKeyName);
				playsCount++;
				PluginAgents.RemotePrefsAgent.SetInt(playsCountKeyName, playsCount);
				string bannerShowInterval = PluginManagerUtil.GetRemoteParameter("CUSTOM_BANNER_INTERVAL");
				int intervalValue;
				// With interval 4, plays 1 to 3 log and fall through to the normal banner, and the
				// 4th resets the count, shows the custom element and returns. A missing or
				// non-numeric interval lets the count grow and always takes the normal banner.
				if(string.IsNullOrEmpty(bannerShowInterval) == false && int.TryParse(bannerShowInterval, out intervalValue))
				{
					if (intervalValue <= playsCount)
					{
						PluginAgents.RemotePrefsAgent.SetInt (playsCountKeyName, 0);
						ShowInMode.Instance.ShowElement();
						return;
					}
					Debug.Log(intervalValue+":"+playsCount);
				}
			}
			AdManager.ShowProperBannerIfPossible();
		}
	}

	
	/// <summary>
	/// Names reach the plugin as strings through ToString, so renaming a member changes the variant
	/// the plugin receives.
	/// </summary>
	public enum FullScreenVariant
	{
		DEFAULT,
		BACK_TO_MAINMENU,
		GAME_START,
		ON_PAUSE,
		FROM_BACKGROUND,
		CROSS_PROMO,
	}
}
