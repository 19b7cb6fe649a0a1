using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a lazily created singleton that tracks which video ad variants can be shown, raises an
/// availability event only when a variant's state flips, and runs one ad playback at a time while
/// it pauses audio and dims the screen.
/// </summary>
public class VideoAdRequest
{
	public enum VideoAdVariant
	{
		VIDEO,
		CRASH,
		UNLOCK_LEVEL,
		EXTRA_STAR,
		FREE_ROAM_AUTO_AD,
		CURRENCY_REWARD,
		CURRENCY_REWARD_DOUBLE
	}

	/// <summary>
	/// Links a menu, by its name, to the variant whose availability is checked again when that menu
	/// opens or closes.
	/// </summary>
	private class VideoAdMenuData
	{
		public string menuName;

		public VideoAdVariant videoAdVariant;
	}

	/// <summary>
	/// The variant of the most recent showVideoAdOnly call; all four cycle events report this
	/// value, not the variant of the ad that raised the callback.
	/// </summary>
	private VideoAdVariant lastVideoAdVariant;

	private List<VideoAdMenuData> videoAdMenus;

	/// <summary>
	/// The last availability sent through VideoAdAvailabilityChange for each variant; a missing key
	/// counts as false.
	/// </summary>
	private Dictionary<VideoAdVariant, bool> lastVideoAdAvailability;

	/// <summary>
	/// The last answer from PluginManager for each variant; it is kept when the plugin manager is
	/// not ready, so a stale value can still be used.
	/// </summary>
	private Dictionary<VideoAdVariant, bool> lastPluginManagerAdAvailable;

	private int videoAdCredit;

	/// <summary>
	/// Whether audio was already paused before an ad started, so that the ad's end does not unpause
	/// audio paused by something else.
	/// </summary>
	private bool audioPauseState;

	private static VideoAdRequest instance;

	public static event Action<VideoAdVariant> VideoAdCycleStarted;

	private void OnVideoAdCycleStarted()
	{
		if (VideoAdRequest.VideoAdCycleStarted != null)
		{
			VideoAdRequest.VideoAdCycleStarted(lastVideoAdVariant);
		}
	}

	public static event Action<VideoAdVariant> VideoAdCycleCompleted;

	private void OnVideoAdCycleCompleted()
	{
		if (VideoAdRequest.VideoAdCycleCompleted != null)
		{
			VideoAdRequest.VideoAdCycleCompleted(lastVideoAdVariant);
		}
	}

	public static event Action<VideoAdVariant> VideoAdCycleFailed;

	private void OnVideoAdCycleFailed()
	{
		if (VideoAdRequest.VideoAdCycleFailed != null)
		{
			VideoAdRequest.VideoAdCycleFailed(lastVideoAdVariant);
		}
	}

	public static event Action<VideoAdVariant> VideoAdCycleCanceled;

	private void OnVideoAdCycleCanceled()
	{
		if (VideoAdRequest.VideoAdCycleCanceled != null)
		{
			VideoAdRequest.VideoAdCycleCanceled(lastVideoAdVariant);
		}
	}

	public static event Action<bool, VideoAdVariant> VideoAdAvailabilityChange;

	private void OnVideoAdAvailabilityChange(bool isVideoAdAvailable, VideoAdVariant videoAdVariant)
	{
		if (VideoAdRequest.VideoAdAvailabilityChange != null)
		{
			VideoAdRequest.VideoAdAvailabilityChange(isVideoAdAvailable, videoAdVariant);
		}
	}

	private VideoAdRequest()
	{
		videoAdMenus = new List<VideoAdMenuData>();
		lastVideoAdAvailability = new Dictionary<VideoAdVariant, bool>();
		lastPluginManagerAdAvailable = new Dictionary<VideoAdVariant, bool>();
		// MenuManager.Instance is dereferenced here, so the first use of Instance needs the menu
		// manager to exist.
		MenuManager.Instance.MenuOpen += CheckVideoAdAvailable;
		MenuManager.Instance.MenuClose += CheckVideoAdAvailable;
		PluginManager.BackFromBackgroundEvent += HandleBackFromBackground;
	}

	private static VideoAdRequest Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new VideoAdRequest();
			}
			return instance;
		}
	}

	public static int VideoAdCredit
	{
		get
		{
			return Instance.videoAdCredit;
		}
		private set
		{
			Instance.videoAdCredit = value;
		}
	}

	/// <summary>
	/// Creates the request handler and announces the variants whose ads are ready at start-up.
	/// </summary>
	public static void InitVideoAds()
	{
		// Every variant is checked; those found unavailable raise no event, because a missing
		// cache entry already counts as false.
		foreach (VideoAdVariant variant in Enum.GetValues(typeof(VideoAdVariant)))
		{
			Instance.updateAdAvailability(variant);
		}
	}

	private void HandleBackFromBackground()
	{
		VideoAdVariant[] array = (VideoAdVariant[])Enum.GetValues(typeof(VideoAdVariant));
		foreach (VideoAdVariant variant in array)
		{
			updateAdAvailability(variant);
		}
	}

	private void CheckVideoAdAvailable(MenuWindow menu)
	{
		// List.Find returns the first match, so if one menu name was registered twice, only the
		// first variant is checked.
		VideoAdMenuData videoAdMenuData = videoAdMenus.Find((VideoAdMenuData x) => x.menuName == menu.name);
		if (videoAdMenuData != null)
		{
			updateAdAvailability(videoAdMenuData.videoAdVariant);
		}
	}

	public static void RegisterVideoAdMenu(string menuName, VideoAdVariant videoAdVariant)
	{
		Instance.registerVideAdMenu(menuName, videoAdVariant);
		Instance.updateAdAvailability(videoAdVariant);
	}

	private void registerVideAdMenu(string name, VideoAdVariant adVariant)
	{
		// A null or empty name is skipped, but the availability check in RegisterVideoAdMenu still
		// runs for the variant.
		if (!string.IsNullOrEmpty(name))
		{
			videoAdMenus.Add(new VideoAdMenuData
			{
				menuName = name,
				videoAdVariant = adVariant
			});
		}
	}

	public static void RemoveVideoAdMenu(string menuName)
	{
		Instance.removeVideoAdMenu(menuName);
	}

	public void removeVideoAdMenu(string menuName)
	{
		if (!string.IsNullOrEmpty(menuName))
		{
			// Only the first entry with this name is removed; an entry registered twice needs two
			// calls.
			VideoAdMenuData videoAdMenuData = videoAdMenus.Find((VideoAdMenuData x) => x.menuName == menuName);
			if (videoAdMenuData != null)
			{
				videoAdMenus.Remove(videoAdMenuData);
			}
		}
	}

	public static void UpdateAdAvailability(VideoAdVariant videoAdVariant)
	{
		Instance.updateAdAvailability(videoAdVariant);
	}

	private void updateAdAvailability(VideoAdVariant videoAdVariant)
	{
		isVideoAdAvailable(videoAdVariant);
	}

	private void SignalAvailabilityChange(bool currentAdAvailable, VideoAdVariant videoAdVariant)
	{
		bool value;
		// A variant with no cached state is treated as false, so a first check that finds false
		// raises nothing, while a first true raises the event.
		if (!lastVideoAdAvailability.TryGetValue(videoAdVariant, out value))
		{
			value = false;
		}
		// Example: the cache holds true and the device goes offline, so currentAdAvailable is
		// false; the cache becomes false and the event fires once, and later false checks stay
		// silent.
		if (value != currentAdAvailable)
		{
			lastVideoAdAvailability[videoAdVariant] = currentAdAvailable;
			OnVideoAdAvailabilityChange(currentAdAvailable, videoAdVariant);
		}
	}

	public static bool IsVideoAdAvailable(VideoAdVariant videoAdVariant)
	{
		return Instance.isVideoAdAvailable(videoAdVariant);
	}

	public bool isVideoAdAvailable(VideoAdVariant videoAdVariant)
	{
		// This early return leaves both caches untouched and raises no availability event.
		if (PluginManagerUtil.GetRemoteParameter("DISABLE_AD_REQUESTS") == "TRUE")
		{
			return false;
		}
		bool available = !Performance.DevicePerformance.Instance.IsFunctionalityDisabledOnDevice(Performance.PerformanceFunctionality.VIDEO_ADS) && Application.internetReachability != NetworkReachability.NotReachable;
		// The plugin state is refreshed only when the device allows video ads and has a network;
		// otherwise the result is already false.
		if (available)
		{
			UpdatePluginManagerState(videoAdVariant);
		}
		bool value;
		// If no plugin answer was ever stored, TryGetValue leaves value false, so the variant
		// counts as unavailable.
		lastPluginManagerAdAvailable.TryGetValue(videoAdVariant, out value);
		available &= value;
		SignalAvailabilityChange(available, videoAdVariant);
		return available;
	}

	private void UpdatePluginManagerState(VideoAdVariant videoAdVariant)
	{
		if (PluginManager.IsPluginManagerReady)
		{
			lastPluginManagerAdAvailable[videoAdVariant] = PluginManager.IsAnyVideoAdAvaileable(videoAdVariant.ToString());
		}
	}

	public static void UseVideoAdCredit()
	{
		Instance.useVideoAdCredit();
	}

	private void useVideoAdCredit()
	{
		VideoAdCredit--;
	}

	public static void ShowVideoAdOnly(VideoAdVariant variant)
	{
		Instance.showVideoAdOnly(variant);
	}

	private void PauseAudioForVideoAd()
	{
		// Audio is handled only in the menu scene; in other scenes the ad plays without touching
		// audio.
		if (AudioManager.Instance != null && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
		{
			audioPauseState = AudioManager.Instance.Pause;
			if (!audioPauseState)
			{
				AudioManager.Instance.PauseImmediate();
			}
		}
	}

	private void UnpauseAudioForVideoAd()
	{
		if (AudioManager.Instance != null && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName) && !audioPauseState)
		{
			// Unpausing sets the Pause property, while pausing used PauseImmediate.
			AudioManager.Instance.Pause = false;
		}
	}

	public void showVideoAdOnly(VideoAdVariant videoVariant)
	{
		lastVideoAdVariant = videoVariant;
		ShowWait();
		PauseAudioForVideoAd();
		// The three handlers are added before ShowVideoAd is called; each handler removes all
		// three, so one cycle ends on its first outcome.
		AdManager.VideoAdWatchingSuccess += HandleVideoAdWatchingSuccess1;
		AdManager.VideoAdWatchingFailure += HandleVideoAdWatchingFailure1;
		AdManager.VideoAdWatchingCancel += HandleVideoAdWatchingCancel1;
		AdManager.ShowVideoAd(lastVideoAdVariant.ToString());
		OnVideoAdCycleStarted();
	}

	private void HandleVideoAdWatchingSuccess1()
	{
		HideWait();
		UnpauseAudioForVideoAd();
		AdManager.VideoAdWatchingSuccess -= HandleVideoAdWatchingSuccess1;
		AdManager.VideoAdWatchingFailure -= HandleVideoAdWatchingFailure1;
		AdManager.VideoAdWatchingCancel -= HandleVideoAdWatchingCancel1;
		// Only a completed ad re-checks availability, which can raise an availability event before
		// the completed event.
		updateAdAvailability(lastVideoAdVariant);
		OnVideoAdCycleCompleted();
	}

	private void HandleVideoAdWatchingCancel1()
	{
		HideWait();
		UnpauseAudioForVideoAd();
		AdManager.VideoAdWatchingSuccess -= HandleVideoAdWatchingSuccess1;
		AdManager.VideoAdWatchingFailure -= HandleVideoAdWatchingFailure1;
		AdManager.VideoAdWatchingCancel -= HandleVideoAdWatchingCancel1;
		OnVideoAdCycleCanceled();
	}

	private void HandleVideoAdWatchingFailure1()
	{
		HideWait();
		UnpauseAudioForVideoAd();
		AdManager.VideoAdWatchingSuccess -= HandleVideoAdWatchingSuccess1;
		AdManager.VideoAdWatchingFailure -= HandleVideoAdWatchingFailure1;
		AdManager.VideoAdWatchingCancel -= HandleVideoAdWatchingCancel1;
		OnVideoAdCycleFailed();
	}

	private void ShowWait()
	{
		// HideWait undoes both steps, and each handler calls it, so the dim stays until one
		// outcome arrives.
		DimmManager.Instance.EnableDimm(true, DimmLayer.Everything);
		EtceteraWrapper.ShowActivityView();
	}

	private void HideWait()
	{
		DimmManager.Instance.DisableDimm(true, DimmLayer.Everything);
		EtceteraWrapper.HideActivityView();
	}
}
