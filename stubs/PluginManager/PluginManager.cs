// Stand-in for the publisher's platform plugin (PluginManager): start-up, remote config, purchases, offer
// wall, video ads, analytics, leaderboards, native popups, rating, social rewards and cross-promotion icons. It is
// ready one frame after StartPluginManager; nothing is paid; remote parameters are empty and no function is switched
// on (offer wall, leaderboards, social rewards) nor rating offered, nor is the game liked or followed, nor a world
// rank known, unless the host or a test sets them; the rating dialog opens when the host or a test says; video ads
// are available and end as watched after one second, fullscreen ads end after one second; analytics print a line;
// a popup waits for AnswerPopup; no other app is installed. The public members at the end are for the host and tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PluginManager
{
    private static readonly Dictionary<string, string> remoteParameters = new Dictionary<string, string>();
    private static readonly HashSet<string> paidInapps = new HashSet<string>();
    private static bool videoAdShowing;

    // ---- life cycle ----

    public static event Action PluginManagerIsReadyEvent;
    public static event Action RefreshConfigSuccessEvent;
    public static event Action BackFromBackgroundEvent;
    public static event Action PluginManagerMakePauseEvent;

    public static bool IsPluginManagerReady { get; private set; }

    /// <summary>Ready on the next frame; the (empty or host-set) remote config is then reported refreshed.</summary>
    public static void StartPluginManager()
    {
        PluginManagerDriver.Answer(0f, () =>
        {
            IsPluginManagerReady = true;
            Raise(PluginManagerIsReadyEvent);
            Raise(RefreshConfigSuccessEvent);
        });
    }

    internal static void ApplicationPaused(bool paused)
    {
        Raise(paused ? PluginManagerMakePauseEvent : BackFromBackgroundEvent);
    }

    // ---- remote config and switches ----

    public static string GetRemoteParameter(string name)
    {
        string value;
        remoteParameters.TryGetValue(name, out value);
        return value;
    }

    public static bool IsFunctionalityEnable(PMFunctionality functionality) { return EnabledFunctionalities.Contains(functionality); }

    public static bool IsFunctionalityEnableInReview(PMFunctionality functionality) { return EnabledFunctionalities.Contains(functionality); }

    public static bool IsInReview() { return InReview; }

    // ---- purchases ----

    public static event Action InitInappsSuccessfullEvent;
    public static event Action InitInappsFailEvent;
    public static event Action<string> PurchaseInappFailEvent;
    public static event Action RestoreInappsSuccessfullEvent;
    public static event Action RestoreInappsFailEvent;

    public static void InitInapps(string[] inappIDs)
    {
        PluginManagerDriver.Answer(0f, () => Raise(InitInappsSuccessfullEvent));
    }

    /// <summary>Restoring finds nothing paid, which is a successful restore.</summary>
    public static void RestoreInapps()
    {
        PluginManagerDriver.Answer(0f, () => Raise(RestoreInappsSuccessfullEvent));
    }

    /// <summary>Unlocks nothing: an item stays locked until a test sets it paid.</summary>
    public static void UnlockInapp(string inappID)
    {
        Debug.Log("[PluginManager] UnlockInapp " + inappID + ": not paid");
    }

    public static bool IsInappLock(string inappID) { return !paidInapps.Contains(inappID); }

    public static bool InappBoughtForRealMoney(string inappID) { return paidInapps.Contains(inappID); }

    public static string GetInappFormattedPrice(string inappID) { return string.Empty; }

    // ---- offer wall ----

    public static event Action<int> EarnPointsByOfferWallEvent;
    public static event Action<int> GetAllOfferWallPointsEvent;
    public static event Action FailWhileShowingOfferWallEvent;

    public static void ShowOfferWall(string variant) { }

    /// <summary>Reports on the next frame the points earned since the last report (OfferWallPoints), if any.</summary>
    public static void GetOfferWallPoints(string variant)
    {
        int points = OfferWallPoints;
        OfferWallPoints = 0;
        if (points > 0)
        {
            PluginManagerDriver.Answer(0f, () =>
            {
                Action<int> handler = GetAllOfferWallPointsEvent;
                if (handler != null) handler(points);
            });
        }
    }

    // ---- video ads ----

    public static event Action<int> VideoWatchedWithSuccessEvent;
    public static event Action VideoWatchingCaneceledEvent;
    public static event Action FailWhileWathchingVideoEvent;

    public static bool IsAnyVideoAdAvaileable(string variant) { return VideoAdsAvailable; }

    public static bool IsAdVisible() { return videoAdShowing; }

    /// <summary>Plays for one second of game frames, then ends as VideoAdAnswer says; with no ad available it fails on the next frame.</summary>
    public static void ShowVideoAd(string variant)
    {
        if (!VideoAdsAvailable)
        {
            PluginManagerDriver.Answer(0f, () => Raise(FailWhileWathchingVideoEvent));
            return;
        }
        Debug.Log("[PluginManager] video ad " + variant);
        videoAdShowing = true;
        VideoAdResult answer = VideoAdAnswer;
        PluginManagerDriver.Answer(1f, () =>
        {
            videoAdShowing = false;
            if (answer == VideoAdResult.Watched)
            {
                Action<int> handler = VideoWatchedWithSuccessEvent;
                if (handler != null) handler(1);
            }
            else
            {
                Raise(answer == VideoAdResult.Canceled ? VideoWatchingCaneceledEvent : FailWhileWathchingVideoEvent);
            }
        });
    }

    // ---- fullscreen ads ----

    public static event Action EndOfAdEvent;
    public static event Action AdFailEvent;

    /// <summary>Shows for one second of game frames, then ends; with no ad available it fails on the next frame.</summary>
    public static void ShowFullScreenAd(string variant)
    {
        if (!VideoAdsAvailable)
        {
            PluginManagerDriver.Answer(0f, () => Raise(AdFailEvent));
            return;
        }
        Debug.Log("[PluginManager] fullscreen ad " + variant);
        videoAdShowing = true;
        PluginManagerDriver.Answer(1f, () =>
        {
            videoAdShowing = false;
            Raise(EndOfAdEvent);
        });
    }

    // ---- analytics, leaderboards, state ----

    public static void LogEvent(string eventName)
    {
        Debug.Log("[Analytics] " + eventName);
    }

    /// <summary>An event without parameters (null) prints as LogEvent(eventName) does.</summary>
    public static void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        if (parameters == null)
        {
            LogEvent(eventName);
            return;
        }
        Debug.Log("[Analytics] " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
    }

    public static void ReportScore(int score, string leaderboardID) { }

    public static void ShowLeaderboard(string leaderboardID) { }

    public static void ShowLeaderboards() { }

    public static event Action<string> GetWorldRankSucesfullEvent;
    public static event Action GetWorldRankFailEvent;

    /// <summary>Answers on the next frame with WorldRank, or fails when the host or a test has set none.</summary>
    public static void GetWorldRank(string leaderboardID)
    {
        string rank = WorldRank;
        PluginManagerDriver.Answer(0f, () =>
        {
            if (rank == null)
            {
                Raise(GetWorldRankFailEvent);
                return;
            }
            Action<string> handler = GetWorldRankSucesfullEvent;
            if (handler != null) handler(rank);
        });
    }

    public static void SetGameState(PMGameState gameState) { }

    // ---- native popups, rating, cross-promotion ----

    public static event Action<string> PopupButtonClickEvent;
    public static event Action RateThisAppWasOpenEvent;
    public static event Action RateThisAppSuccessEvent;
    public static event Action RateThisAppFailEvent;
    public static event Action<string[]> CheckAppsInstalledEvent;

    /// <summary>Shows nothing: the popup stays open (PopupButtons) until the host or a test calls AnswerPopup.</summary>
    public static void ShowPopup(string title, string message, string[] buttons)
    {
        PopupButtons = buttons;
        Debug.Log("[PluginManager] popup \"" + title + "\": " + message + " [" + string.Join(" | ", buttons) + "]");
    }

    /// <summary>Answers on the next frame with those of the apps that InstalledApps lists.</summary>
    public static void CheckAppsInstalled(string[] appIDs)
    {
        string[] installed = appIDs.Where(InstalledApps.Contains).ToArray();
        PluginManagerDriver.Answer(0f, () =>
        {
            Action<string[]> handler = CheckAppsInstalledEvent;
            if (handler != null) handler(installed);
        });
    }

    public static bool CanShowRateThisApp() { return RateThisAppAvailable; }

    public static bool IsFacebookLiked() { return FacebookLiked; }

    public static bool IsTwitterFollowed() { return TwitterFollowed; }

    public static void RegisterInteractiveIconPlace(int positionX, int positionY, int size) { }

    public static void UnregisterInteractiveIconPlace(int positionX, int positionY, float hideAnimationTime) { }

    public static void DisplayAppInStore(string appID) { }

    // ---- the host's and tests' part ----

    /// <summary>Buttons of the open popup, null when none is open.</summary>
    public static string[] PopupButtons { get; private set; }

    /// <summary>Presses a button of the open popup.</summary>
    public static void AnswerPopup(string button)
    {
        PopupButtons = null;
        Action<string> handler = PopupButtonClickEvent;
        if (handler != null) handler(button);
    }

    /// <summary>The plugin opens its rating dialog (on a device it does so by itself), which RateThisAppWasOpenEvent reports.</summary>
    public static void OpenRateThisApp()
    {
        Raise(RateThisAppWasOpenEvent);
    }

    public static void SetRemoteParameter(string name, string value)
    {
        remoteParameters[name] = value;
    }

    /// <summary>Marks an in-app item paid for with real money.</summary>
    public static void SetInappPaid(string inappID)
    {
        paidInapps.Add(inappID);
    }

    public static bool VideoAdsAvailable { get; set; } = true;

    public static VideoAdResult VideoAdAnswer { get; set; } = VideoAdResult.Watched;

    /// <summary>Offer-wall points earned and not yet reported by GetOfferWallPoints.</summary>
    public static int OfferWallPoints { get; set; }

    /// <summary>Whether the app is in the store's review, which IsInReview reports.</summary>
    public static bool InReview { get; set; }

    /// <summary>The functions the remote switches turn on, which IsFunctionalityEnable(InReview) report.</summary>
    public static HashSet<PMFunctionality> EnabledFunctionalities { get; } = new HashSet<PMFunctionality>();

    /// <summary>Whether the rating prompt may be shown, which CanShowRateThisApp reports.</summary>
    public static bool RateThisAppAvailable { get; set; }

    /// <summary>Whether the player has liked the game's page and follows its account, which IsFacebookLiked and IsTwitterFollowed report.</summary>
    public static bool FacebookLiked { get; set; }

    public static bool TwitterFollowed { get; set; }

    /// <summary>The player's rank on the leaderboards, which GetWorldRank reports; null, it fails.</summary>
    public static string WorldRank { get; set; }

    /// <summary>App ids that CheckAppsInstalled reports as installed on the device.</summary>
    public static List<string> InstalledApps { get; } = new List<string>();

    /// <summary>Back to the state before start-up: not ready, no listeners, nothing set.</summary>
    public static void Reset()
    {
        PluginManagerDriver.Clear();
        IsPluginManagerReady = false;
        remoteParameters.Clear();
        paidInapps.Clear();
        videoAdShowing = false;
        PopupButtons = null;
        VideoAdsAvailable = true;
        VideoAdAnswer = VideoAdResult.Watched;
        InReview = false;
        EnabledFunctionalities.Clear();
        RateThisAppAvailable = false;
        FacebookLiked = false;
        TwitterFollowed = false;
        OfferWallPoints = 0;
        InstalledApps.Clear();
        WorldRank = null;
        PluginManagerIsReadyEvent = null; RefreshConfigSuccessEvent = null; BackFromBackgroundEvent = null;
        PluginManagerMakePauseEvent = null; InitInappsSuccessfullEvent = null; InitInappsFailEvent = null;
        PurchaseInappFailEvent = null; RestoreInappsSuccessfullEvent = null; RestoreInappsFailEvent = null;
        EarnPointsByOfferWallEvent = null; GetAllOfferWallPointsEvent = null; FailWhileShowingOfferWallEvent = null;
        VideoWatchedWithSuccessEvent = null; VideoWatchingCaneceledEvent = null; FailWhileWathchingVideoEvent = null;
        EndOfAdEvent = null; AdFailEvent = null;
        PopupButtonClickEvent = null; RateThisAppWasOpenEvent = null; RateThisAppSuccessEvent = null;
        RateThisAppFailEvent = null; CheckAppsInstalledEvent = null;
        GetWorldRankSucesfullEvent = null; GetWorldRankFailEvent = null;
    }

    private static void Raise(Action handler)
    {
        if (handler != null) handler();
    }
}
