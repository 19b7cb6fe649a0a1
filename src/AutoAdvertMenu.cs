/*
 * Shows a video ad at intervals during gameplay, but only in the game modes listed in
 * enabledGameModes. The first GameStarted event starts AdIntervalCounter. When the interval runs
 * out, an ad is available and the game is Playing, ProcessAutoAdvert opens a countdown popup and
 * pauses the level. AdDelayCounter then counts down in real time and calls ShowVideoAd. Each video
 * ad outcome unsubscribes the handlers and closes the popup, and HandleMenuClosed unpauses the
 * level. A remove-ads purchase holds the countdown while it runs, and a successful purchase stops
 * both coroutines.
 */
using System.Collections;
using ParkingGame.Gameplay;
using UnityEngine;

/// <summary>
/// Periodically shows video ads during gameplay
/// </summary>
public class AutoAdvertMenu : MonoBehaviour
{
    /// <summary>
    /// Purchase events carry string IDs, so this enum value is compared through ToString().
    /// </summary>
    public IAP.IAPItemID removeAdsIAP;

    /// <summary>
    /// Default ad show interval in seconds
    /// </summary>
    public int defaultIntervalSeconds = 60 * 5;
    /// <summary>
    /// Seconds a game start pushes the next ad back when the last ad was recent; see
    /// HandleGameStarted.
    /// </summary>
    public int advertGameStartDelay = 30;
    public string autoAdvertPopupName = "AutoAdPopup";
    /// <summary>
    /// Number of second until ad should be shown
    /// </summary>
    public int autoAdvertPopupDelay = 5;
    /// <summary>
    /// Optional; when null, the countdown runs without updating any text.
    /// </summary>
    public Label timeUntilAdLabel;
    public VideoAdRequest.VideoAdVariant videoAdVariant;
    public GameMode[] enabledGameModes;
    /// <summary>
    /// if string have some formatting parameters, it will receive number seconds until ad
    /// </summary>
    public string delayCountdownFormat = "{0}...";
    
    
    
    /// <summary>
    /// Set from the moment an ad is scheduled until a video ad outcome handler runs; while set, the
    /// interval loop keeps restarting its timer.
    /// </summary>
    private bool adInProgress;
    /// <summary>
    /// Set only for the remove-ads item; AdDelayCounter holds its countdown while it is set.
    /// </summary>
    private bool purchaseInProgress;
    private bool intervalRunning;
    private IEnumerator intervalCoroutine;
    private IEnumerator delayCoroutine;
    /// <summary>
    /// Time.time reference point for the interval; it can be set into the future to delay the next
    /// ad.
    /// </summary>
    private float lastAdShow;

    /// <summary>
    /// Runs only in the enabled game modes; the interval starts with the first game start.
    /// </summary>
    void Start ()
    {
        // In any other game mode nothing subscribes, so the component does nothing.
        if (System.Array.IndexOf(enabledGameModes, Settings.GameSettings.Instance.levelSettings.GameMode) < 0)
            return;

        // StartRunning is subscribed before HandleGameStarted, so on the first start the coroutine
        // sets lastAdShow before HandleGameStarted reads it.
        GameManager.Instance.GameStarted += StartRunning;
        GameManager.Instance.GameStarted += HandleGameStarted;
        MenuManager.Instance.MenuClosed += HandleMenuClosed;
        IAP.StoreManager.Instance.InAppPurchuaseStarted += HandleInAppPurchuaseStarted;
        IAP.StoreManager.Instance.InAppPurchuaseFail += HandleInAppPurchuaseFail;
        IAP.StoreManager.Instance.InAppPurchuaseSuccess += HandleInAppPurchuaseSuccess;
    }

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameStarted -= StartRunning;
            GameManager.Instance.GameStarted -= HandleGameStarted;
        }
        MenuManager.Instance.MenuClosed -= HandleMenuClosed;
        IAP.StoreManager.Instance.InAppPurchuaseStarted -= HandleInAppPurchuaseStarted;
        IAP.StoreManager.Instance.InAppPurchuaseFail -= HandleInAppPurchuaseFail;
        IAP.StoreManager.Instance.InAppPurchuaseSuccess -= HandleInAppPurchuaseSuccess;
        // These may never have been subscribed; removing a handler that is not attached has no
        // effect.
        VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
        VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
        VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
    }

    void HandleInAppPurchuaseStarted(string itemID)
    {
        if (purchaseInProgress)
            return;

        if (itemID == removeAdsIAP.ToString())
            purchaseInProgress = true;
    }

    void HandleInAppPurchuaseFail(string itemID)
    {
        if (itemID != removeAdsIAP.ToString())
            return;

        purchaseInProgress = false;

    }
    void HandleInAppPurchuaseSuccess(string itemID)
    {
        if (itemID != removeAdsIAP.ToString())
            return;

        // delayCoroutine exists only once an ad has been scheduled, which is when adInProgress is
        // set.
        if (adInProgress)
            StopCoroutine(delayCoroutine);

        StopCoroutine(intervalCoroutine);
        intervalRunning = false;

        purchaseInProgress = false;

    }

    void StartRunning()
    {
        // The handler removes itself, so only the first game start launches the interval; later
        // starts reach only HandleGameStarted.
        GameManager.Instance.GameStarted -= StartRunning;
        intervalCoroutine = AdIntervalCounter();
        if (!intervalRunning)
            StartCoroutine(intervalCoroutine);
    }

    void HandleGameStarted()
    {

        // With the defaults (30 s delay, 300 s interval), a start right after the interval began
        // moves lastAdShow 30 s ahead, so the first ad comes no sooner than 330 s later.
        if (Time.time - lastAdShow < advertGameStartDelay)
            lastAdShow = Time.time + advertGameStartDelay;
    }

    void HandleMenuClosed(MenuWindow menu)
    {
        // The popup pauses the level in ProcessAutoAdvert, so its closing is what unpauses it.
        if (menu.name == autoAdvertPopupName)
            GameManager.Instance.PauseLevel(false);

    }

    void ProcessAutoAdvert()
    {
        MenuManager.Instance.OpenMenu(autoAdvertPopupName);

        GameManager.Instance.PauseLevel(true);

        delayCoroutine = AdDelayCounter();
        StartCoroutine(delayCoroutine);
    }
    /// <summary>
    /// Coroutine that will delay ad playing by certain amount of seconds
    /// </summary>
    IEnumerator AdDelayCounter()
    {
        // Real time is used because it keeps running while the level is paused, whatever
        // Time.timeScale is set to.
        float startTime = Time.realtimeSinceStartup;
        float pauseTime = -1f;
        // Label example: with a 5 s delay and 1.2 s elapsed, Ceil(3.8) gives "4...".
        while (Time.realtimeSinceStartup - startTime < autoAdvertPopupDelay)
        {
            if (purchaseInProgress)
            {
                pauseTime = Time.realtimeSinceStartup;
                while (purchaseInProgress)
                {
                    yield return null;
                }
                startTime = Time.realtimeSinceStartup + (pauseTime - startTime);
            }
            else if (timeUntilAdLabel != null)
                timeUntilAdLabel.Text = string.Format(delayCountdownFormat, (Mathf.Ceil(
                    autoAdvertPopupDelay - (Time.realtimeSinceStartup - startTime))).ToString("F0"));
            yield return null;
        }

        // Runs once the countdown has reached autoAdvertPopupDelay seconds.
        ShowVideoAd();
    }
    /// <summary>
    /// Launches video ad
    /// </summary>
    void ShowVideoAd()
    {
        // Handlers are attached only for this one ad; whichever outcome arrives first detaches all
        // three.
        VideoAdRequest.VideoAdCycleFailed += HandleVideoAdCycleFailed;
        VideoAdRequest.VideoAdCycleCanceled += HandleVideoAdCycleCanceled;
        VideoAdRequest.VideoAdCycleCompleted += HandleVideoAdCycleCompleted;
        VideoAdRequest.ShowVideoAdOnly(videoAdVariant);
    }

    void HandleVideoAdCycleCompleted(VideoAdRequest.VideoAdVariant variant)
    {
        // Outcomes for other ad variants belong to other requesters and are ignored.
        if (variant != videoAdVariant)
            return;
        VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
        VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
        VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
        adInProgress = false;

        MenuManager.Instance.CloseMenu(autoAdvertPopupName);
    }
    void HandleVideoAdCycleCanceled(VideoAdRequest.VideoAdVariant variant)
    {
        if (variant != videoAdVariant)
            return;
        VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
        VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
        VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
        adInProgress = false;

        MenuManager.Instance.CloseMenu(autoAdvertPopupName);
    }

    void HandleVideoAdCycleFailed(VideoAdRequest.VideoAdVariant variant)
    {
        if (variant != videoAdVariant)
            return;
        VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
        VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
        VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
        adInProgress = false;

        MenuManager.Instance.CloseMenu(autoAdvertPopupName);
    }

    IEnumerator AdIntervalCounter()
    {
        lastAdShow = Time.time;
        // The interval comes from a remote parameter, with defaultIntervalSeconds as the fallback;
        // it is read again after each ad is scheduled.
        int timeInterval = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.FREE_DRIVE_AUTO_ADVERT_INTERVAL, defaultIntervalSeconds);
        intervalRunning = true;
        while (intervalRunning)
        {
            if (!adInProgress)
            {
                // Waits one frame per check until timeInterval seconds have passed since
                // lastAdShow.
                if ((Time.time - lastAdShow) < timeInterval)
                {
                    yield return null;
                    continue;
                }
                // The loop does not yield here; the next pass sees adInProgress and yields.
                if (VideoAdRequest.IsVideoAdAvailable(videoAdVariant) && GameManager.Instance.GameState == GameState.Playing)
                {
                    timeInterval = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.FREE_DRIVE_AUTO_ADVERT_INTERVAL, defaultIntervalSeconds);
                    lastAdShow = Time.time;
                    adInProgress = true;
                    ProcessAutoAdvert();                    
                }
                else
                {
                    // Sets the next attempt further out; with a 300 s interval, the next check
                    // comes 450 s later.
                    lastAdShow = Time.time + timeInterval / 2f;
                }
            }
            else
            {
                // While an ad is in progress the timer keeps resetting, so the full interval
                // counts from the end of the ad.
                lastAdShow = Time.time;
                yield return null;
                continue;
            }
        }
    }

}
