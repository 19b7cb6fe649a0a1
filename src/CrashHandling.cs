/*
 * Decides what happens when the player crashes or runs out of time. Play can continue under a time
 * rewind, a temporary invulnerability window or an optional rewind; otherwise a paid or ad-based
 * continue menu is offered, or the game ends. HandleCrash and HandleContinue are the entry points.
 * HandleCrash first filters out crashes that should not count, then TryStartCrashHandlingMethod
 * looks for a free protection, and TryOpenCrashMenus or TryOpenOutOfTimeMenus run only when none
 * applies. A menu opened this way pauses the level and sets IsHandlingCrash, and a later call to
 * EndGame or ContinueGame settles the outcome. Every outcome is reported through ShouldGameEnd,
 * and crashBlocksCount and invulStartTime hold the per-level state, reset whenever a level loads.
 */
using System;
using System.Collections;
using UnityEngine;
using ParkingGame.Gameplay;
using PluginAgents;

public class CrashHandling : MonoBehaviour
{
    /// <summary>
    /// Raised with invulnerabilityDuration in seconds each time StartInvulnerability opens a
    /// window; the optional-rewind path sets invulStartTime without raising it.
    /// </summary>
    public event Action<float> InvulnerabilityStarted;
    public event Action InvulnerabilityCanceled;
    public event Action CrashHandlingStarted;
    public event Action CrashHandlingCanceled;
    /// <summary>
    /// Single outcome channel for both crash and out-of-time handling; CrashHandlingCanceled is
    /// sent when a crash arrives while another is still being handled.
    /// </summary>
    public event Action<CrashHandlingResult> ShouldGameEnd;


    /// <summary>
    /// CruelCrash is the only context handled even when EndGameAtCrash is off, and EndAreaCrash is
    /// the only one handled while crash protection is active, which it then cancels; in
    /// Baby-difficulty recording mode the context also chooses between rewind, invulnerability and
    /// optional rewind.
    /// </summary>
    public enum CrashContext
    {
        RegularCrash = 0,
        StuckCrash = 1,
        EndAreaCrash = 2,
        CruelCrash = 3
    }

    public enum CrashHandlingResult
    {
        EndGame = 0,
        ContinueGame = 1,
        CrashHandlingCanceled = 2
    }

    /// <summary>
    /// Stored in endGameEvent so EndGame and ContinueAfterCountdown know whether the open menu
    /// followed a crash or a timeout.
    /// </summary>
    public enum EndGameEvent
    {
        Crash = 0,
        OutOfTime = 1        
    }


    /// <summary>
    /// Time.time at which the current protection window began. Zero means no window this level, and
    /// StopInvulnerability negates it, so any value at or below zero makes CrashProtectionActive
    /// false.
    /// </summary>
    public float invulStartTime;

    /// <summary>
    /// Length in seconds of both the invulnerability window and the rewind-on-demand window; a
    /// value at or below zero makes StartInvulnerability do nothing.
    /// </summary>
    public float invulnerabilityDuration = 6f;
    /// <summary>
    /// True while a menu is open or a rewind is running, and, with recording on, while a delayed
    /// crash is pending; crashes arriving in that time are answered with CrashHandlingCanceled.
    /// </summary>
    public bool IsHandlingCrash { get; private set; }
    public CrashContext CurrentCrashContext { get; private set; }

    /// <summary>
    /// Crashes absorbed this level. It gates the once-per-level protections: free rewind and second
    /// chance need 0, fun-mode rewind needs 1.
    /// </summary>
    private int crashBlocksCount;

    /// <summary>
    /// Last menu opened by StartHandlingCrash, used to pick the side effects when that menu ends or
    /// continues the game.
    /// </summary>
    private string currentMenuName;

    private string videosMenuName = "CrashVideoAdMenu";
    private string iapMenuName = "CrashIAPMenu";
    private string currencyMenuName = "CrashCurrencyMenu";

    private string continueVideoAdMenuName = "ContinueVideoAdMenu";
    private string continueIAPMenuName = "ContinueIAPMenu";
    private string continueCurrencyMenuName = "ContinueCurrencyMenu";

    /// <summary>
    /// IAP item whose definition and purchase state decide second chance, fun-mode rewind and
    /// whether the protection offer is made.
    /// </summary>
    private string iapProtectionName = "iap_game_over_protection";

    private EndGameEvent endGameEvent;

    /// <summary>
    /// Crash and out-of-time popups keep separate IntervalAction counters but read the same remote
    /// interval parameters; all four are created in Start.
    /// </summary>
    private IntervalAction crashAdPopupInterval;
    private IntervalAction crashIAPPopupInterval;

    private IntervalAction outOfTimeAdPopupInterval;
    private IntervalAction outOfTimeIAPInterval;

    /// <summary>
    /// Looks up the scene's CrashHandling the first time it is read and caches it; stays null while
    /// none exists.
    /// </summary>
    public static CrashHandling Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CrashHandling)) as CrashHandling;
            }

            return instance;
        }
    }
    private static CrashHandling instance;

    /// <summary>
    /// Builds the four popup interval gates with a fallback interval of 1 and subscribes to the
    /// GameManager level events that reset or cancel handling.
    /// </summary>
    void Start()
    {
        var defaultAdIntervalParam = 1;
        crashAdPopupInterval = new IntervalAction(PrefNamesInt.CrashCountSinceAdPopup, RemoteParamName.CRASH_AD_POPUP_INTERVAL, defaultAdIntervalParam);
        crashIAPPopupInterval = new IntervalAction(PrefNamesInt.CrashCountSincePopup, RemoteParamName.GAME_PROTECTION_POPUP_INTERVAL, defaultAdIntervalParam);

        outOfTimeAdPopupInterval = new IntervalAction(PrefNamesInt.OutOfTimeCountSinceAd, RemoteParamName.CRASH_AD_POPUP_INTERVAL, defaultAdIntervalParam);
        outOfTimeIAPInterval = new IntervalAction(PrefNamesInt.OutOfTimeCountSincePopup, RemoteParamName.GAME_PROTECTION_POPUP_INTERVAL, defaultAdIntervalParam);

        GameManager.Instance.LevelLoaded += HandleLevelLoaded;
        GameManager.Instance.GameRestart += HandleLevelRestart;
        GameManager.Instance.EndGameAnimationStarted += HandleAnimationStarted;
    }

    void OnDestroy()
    {
        // The null checks let teardown proceed when the managers are already gone.
        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            GameManager.Instance.GameRestart -= HandleLevelRestart;
        }

        if (GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
        }
    }

    /// <summary>
    /// Removes a rewind handler left subscribed from the previous level, and zeroing invulStartTime
    /// ends any protection window, so each level starts with no protection used.
    /// </summary>
    private void HandleLevelLoaded()
    {
        if (GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
        }
        crashBlocksCount = 0;
        invulStartTime = 0;
    }

    /// <summary>
    /// Stopping all coroutines also stops a pending DelayHandlingCrash and the WaitAndHideRewind
    /// timer before listeners are told handling was canceled.
    /// </summary>
    private void HandleLevelRestart()
    {
        base.StopAllCoroutines();
        IsHandlingCrash = false;
        OnCrashHandlingCanceled();
    }

    /// <summary>
    /// Cancels any running protection window once the end-game animation starts.
    /// </summary>
    private void HandleAnimationStarted()
    {
        StopInvulnerability();
    }
    
    /// <summary>
    /// Out-of-time entry point, ignored while a crash is being handled. When time does not flow or
    /// a timeout leaves to a checkpoint, play simply continues; otherwise endGameEvent is set so
    /// EndGame shows no crash message.
    /// </summary>
    public void HandleContinue()
    {
        if (IsHandlingCrash)
        {
            return;
        }

        if (ParkingGame.GameConfiguration.GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow == ParkingGame.GameConfiguration.TimeFlow.Off ||
            ParkingGame.GameConfiguration.GameConfigDataManager.Instance.Config.TimeSettings.TimeoutBehaviour == ParkingGame.GameConfiguration.TimeoutBehaviour.LeaveGameCheckpoint)
        {
            OnShouldGameEnd(CrashHandlingResult.ContinueGame);
            return;
        }

        endGameEvent = EndGameEvent.OutOfTime;
        TryOpenOutOfTimeMenus();
    }

    public void HandleCrash(CrashContext crashContext)
    {
        HandleCrash(crashContext, 0);
    }

    public void HandleCrash(CrashContext crashContext, float startHandlingDelay)
    {
        // A second crash during handling is rejected rather than queued.
        if (IsHandlingCrash)
        {
            OnShouldGameEnd(CrashHandlingResult.CrashHandlingCanceled);
            return;
        }

        // Because && binds tighter than ||, the first clause reads: crashes do not end the game
        // and this is not a CruelCrash. Example: with EndGameAtCrash off, a CruelCrash still
        // passes. With protection active, a RegularCrash is ignored here, but an EndAreaCrash
        // falls through and cancels the window below.
        if (!ParkingGame.GameConfiguration.GameConfigDataManager.Instance.Config.EndGameAtCrash && crashContext != CrashContext.CruelCrash ||
            Settings.GameSettings.Instance.levelSettings.IsModeSandbox() ||
            !GameManager.Instance.IsGameStarted ||
            (CrashProtectionActive() && crashContext != CrashContext.EndAreaCrash))
        {
            OnShouldGameEnd(CrashHandlingResult.ContinueGame);
            return;
        }

        if (CrashProtectionActive() && crashContext == CrashContext.EndAreaCrash)
        {
            StopInvulnerability();
        }

        CurrentCrashContext = crashContext;
        OnCrashHandlingStarted();

        // With recording on, IsHandlingCrash is raised during the wait so further crashes are
        // refused, and the recorder's timeline is capped forcedTimeRewind seconds before the
        // current elapsed time.
        if (startHandlingDelay > 0)
        {
            if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
            {
                IsHandlingCrash = true;
                GameStateRecorder.Instance.SetTimeEndLimit(GameManager.Instance.ElapsedTime - GameStateRecorder.Instance.forcedTimeRewind);
            }

            StartCoroutine(DelayHandlingCrash(startHandlingDelay, TryHandlingCrash));
        }
        else
        {
            TryHandlingCrash();
        }
    }

    IEnumerator DelayHandlingCrash(float waitTime, Action waitCallback)
    {
        yield return new WaitForSeconds(waitTime);

        // Cleared before the callback so that StartHandlingCrash, which does nothing while the
        // flag is set, can still open a menu.
        IsHandlingCrash = false;

        waitCallback();
    }

    /// <summary>
    /// A handled crash uses up a protection slot through crashBlocksCount; otherwise the crash
    /// menus are tried.
    /// </summary>
    private void TryHandlingCrash()
    {
        if (TryStartCrashHandlingMethod())
        {
            crashBlocksCount++;
        }
        else
        {
            endGameEvent = EndGameEvent.Crash;
            TryOpenCrashMenus();
        }
    }

    /// <summary>
    /// The handler is subscribed after StartRewind and removes itself once the recorder reports
    /// Recording again, which is when rewind paths raise ContinueGame.
    /// </summary>
    private void StartTimeRewind()
    {
        IsHandlingCrash = true;

        GameStateRecorder.Instance.StartRewind();
        GameStateRecorder.Instance.StateChanged += HandleStateChanged;
    }

    /// <summary>
    /// Returns true when a protection was started. Checks run in order and the first match wins:
    /// tournament rewind, Baby-difficulty handling, free rewind, fun-mode rewind, unlimited rewind,
    /// then second chance. Example with Fun difficulty, recording on, protection IAP defined and no
    /// unlimited purchase: at count 0 free rewind fails (IAP defined), fun rewind fails (count not
    /// 1), and second chance applies. At count 1 fun rewind applies. At count 2 nothing matches and
    /// false is returned.
    /// </summary>
    private bool TryStartCrashHandlingMethod()
    {
        if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
        {
            if (IsAsyncMultiplayerTournamentMode())
            {
                HandleCrashWithRewindOnly();
                return true;
            }

            if (IsInvincibleModeTimeRewindAvailable())
            {
                // Only EndAreaCrash waits for the rewind to finish before reporting; the other
                // contexts report ContinueGame at once.
                switch (CurrentCrashContext)
                {
                    case CrashContext.EndAreaCrash:
                        HandleCrashWithRewindOnly();
                        break;
                    case CrashContext.RegularCrash:
                        HandleCrashWithInvulnerabilityOnly();
                        OnShouldGameEnd(CrashHandlingResult.ContinueGame);
                        break;
                    default:
                        HandleCrashWithOptionalRewind();
                        OnShouldGameEnd(CrashHandlingResult.ContinueGame);
                        break;
                }
                
                return true;
            }
            
            if (IsFreeTimeRewindAvailable())
            {
                HandleCrashWithRewindOnly();
                return true;
            }

            if (IsFunModeTimeRewindAvailable())
            {
                HandleCrashWithRewindOnly();
                return true;
            }

            if (IsUnlimitedTimerRewindAvailable())
            {
                HandleCrashWithRewindOnly();
                return true;
            }
        }

        else if (Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Baby)
        {
            // Reached only when recording is off or there is no recorder; Baby difficulty then
            // gets an invulnerability window with no per-level limit.
            HandleCrashWithInvulnerabilityOnly();
            return true;
        }

        // Also reached when recording is on but none of the rewind checks matched.
        if (IsSecondChanceAvailable())
        {
            HandleCrashWithInvulnerabilityOnly();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lets play continue at once while the player may rewind on demand for invulnerabilityDuration
    /// seconds; invulStartTime is set so CrashProtectionActive holds for the same span.
    /// </summary>
    private void HandleCrashWithOptionalRewind()
    {
        MessageRewindOptional();

        invulStartTime = Time.time;
        GameStateRecorder.Instance.RewindOnDemandActive = true;
        // Stopping by name before restarting resets the timer on repeated crashes, so the window
        // counts from the latest one; a string-based stop only affects coroutines started by that
        // same name.
        StopCoroutine("WaitAndHideRewind");
        StartCoroutine("WaitAndHideRewind");
    }

    IEnumerator WaitAndHideRewind()
    {
        yield return new WaitForSeconds(invulnerabilityDuration);

        GameStateRecorder.Instance.RewindOnDemandActive = false;
    }

    private void HandleCrashWithRewindOnly()
    {
        MessageRewind();
        StartTimeRewind();
    }

    private void HandleCrashWithInvulnerabilityOnly()
    {
        MessageAnotherGo();
        
        // Unpausing covers the path from ContinueAfterCountdown, where StartHandlingCrash had
        // paused the level for the menu.
        if (GameManager.Instance.IsPaused)
        {
            GameManager.Instance.PauseLevel(false);
        }
        StartInvulnerability();
    }

    private void StartInvulnerability()
    {
        if (invulnerabilityDuration <= 0)
        {
            return;
        }

        invulStartTime = Time.time;
        OnInvulnerabilityStarted(invulnerabilityDuration);
    }

    /// <summary>
    /// Negates instead of zeroing: for example 12.5 becomes -12.5, which fails the
    /// greater-than-zero test in CrashProtectionActive.
    /// </summary>
    private void StopInvulnerability()
    {
        invulStartTime = -invulStartTime;
        OnInvulnerabilityCanceled();
    }

    /// <summary>
    /// Only the return to Recording matters. Invulnerability starts only if the game is still
    /// Playing or CheckingContinue, but ContinueGame is raised in both cases.
    /// </summary>
    private void HandleStateChanged(GameStateRecorder.RecorderState recorderState)
    {
        if (recorderState == GameStateRecorder.RecorderState.Recording)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
            if (GameManager.Instance.GameState == GameState.Playing || GameManager.Instance.GameState == GameState.CheckingContinue)
            {
                StartInvulnerability();
            }

            IsHandlingCrash = false;
            OnShouldGameEnd(CrashHandlingResult.ContinueGame);
        }
    }

    /// <summary>
    /// Priority is currency, then video ad, then IAP, and the chain stops at the first offer whose
    /// availability check holds. So when a video ad is available but its interval gate refuses, the
    /// game ends without the IAP menu being tried. The currency menu has no interval gate.
    /// </summary>
    private void TryOpenOutOfTimeMenus()
    {
        
        if (TryShowCurrencyOutOfTime())
        {
            StartHandlingCrash(continueCurrencyMenuName);
        }
        else if (TryShowVideoAdOutOfTime())
        {
            if (outOfTimeAdPopupInterval.CanDoAction())
            {
                StartHandlingCrash(continueVideoAdMenuName);
            }
            else
            {
                MessageOutOfTime();
                OnShouldGameEnd(CrashHandlingResult.EndGame);
            }
        }
        else if (TryShowIAPOnlyOutOfTime())
        {
            Debug.Log("CHECKING INTERVAL");

            if (outOfTimeIAPInterval.CanDoAction())
            {
                StartHandlingCrash(continueIAPMenuName);
            }
            else
            {
                MessageOutOfTime();
                OnShouldGameEnd(CrashHandlingResult.EndGame);
            }
        }

        else
        {
            MessageOutOfTime();
            OnShouldGameEnd(CrashHandlingResult.EndGame);
        }
    }

    /// <summary>
    /// Same priority and gating as the out-of-time menus, but ending here shows the crash message
    /// instead of the timeout one.
    /// </summary>
    private void TryOpenCrashMenus()
    {
        if (TryShowCurrencyCrash())
        {
            StartHandlingCrash(currencyMenuName);
        }
        else if (TryShowVideoAdCrash())
        {
            if (crashAdPopupInterval.CanDoAction())
            {
                StartHandlingCrash(videosMenuName);
            }
            else
            {
                Crash();
                OnShouldGameEnd(CrashHandlingResult.EndGame);
            }
        }
        else if (TryShowIAPOnlyCrash())
        {
            if (crashIAPPopupInterval.CanDoAction())
            {
                StartHandlingCrash(iapMenuName);
            }
            else
            {
                Crash();
                OnShouldGameEnd(CrashHandlingResult.EndGame);
            }

        }
        else
        {
            Crash();
            OnShouldGameEnd(CrashHandlingResult.EndGame);
        }
    }

    private void Crash()
    {
        MessageCrash();
    }

    /// <summary>
    /// All message helpers share style, fade and duration values; only the text and the offset
    /// differ, and the optional-rewind prompt is placed below the default position instead of above
    /// it.
    /// </summary>
    public void MessageAnotherGo()
    {
        MessageDisplayManager.Instance.DisplayMessage("再试一次！", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.up * 50,
                                                      0.25f, 2.5f);
    }

    public void MessageRewind()
    {
        MessageDisplayManager.Instance.DisplayMessage("可倒退", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.up * 50,
                                                      0.25f, 2.5f);
    }

    public void MessageRewindOptional()
    {
        MessageDisplayManager.Instance.DisplayMessage("想倒退吗？", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.down * 40,
                                                      0.25f, 2.5f);
    }

    private void MessageCrash()
    {
        MessageDisplayManager.Instance.DisplayMessage("撞车了！", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.up * 50,
                                                      0.25f, 2.5f);
    }

    private void MessageOutOfTime()
    {
        MessageDisplayManager.Instance.DisplayMessage("超时了！", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.up * 50,
                                                      0.25f, 2.5f);
    }

    /// <summary>
    /// True if any of these three protections is available now; unlike TryStartCrashHandlingMethod,
    /// it ignores tournament, free and fun-mode rewind.
    /// </summary>
    public bool WeHaveCrashProtection()
    {
        return IsInvincibleModeTimeRewindAvailable() ||
            IsUnlimitedTimerRewindAvailable() ||
            IsSecondChanceAvailable();
    }

    private bool TryShowVideoAdOutOfTime()
    {
        return (VideoAdRequest.IsVideoAdAvailable(VideoAdRequest.VideoAdVariant.CRASH) && MenuManager.Instance.GetMenu(continueVideoAdMenuName) != null);
    }

    private bool TryShowIAPOnlyOutOfTime()
    {
        return (MenuManager.Instance.GetMenu(continueIAPMenuName) != null && CanOfferMoreTime());
    }

    /// <summary>
    /// Offered only when the remote switch does not disable it, the menu exists and at least one
    /// continue_level item is owned; continuing through it consumes one item in
    /// HandleMenusContinue.
    /// </summary>
    private bool TryShowCurrencyOutOfTime()
    {
        return (!PluginManagerUtil.GetRemoteParamBool(RemoteParamName.DISABLE_CURRENCY_CRASH_POPUP) && MenuManager.Instance.GetMenu(continueCurrencyMenuName) != null 
            && IAP.StoreManager.Instance.GetGameItemCount(IAP.GameItemID.continue_level) > 0);
    }

    private bool TryShowVideoAdCrash()
    {
        return (VideoAdRequest.IsVideoAdAvailable(VideoAdRequest.VideoAdVariant.CRASH) && MenuManager.Instance.GetMenu(videosMenuName) != null);
    }

    private bool TryShowIAPOnlyCrash()
    {
        return (MenuManager.Instance.GetMenu(iapMenuName) != null && CanOfferProtection());
    }

    private bool TryShowCurrencyCrash()
    {
        return (!PluginManagerUtil.GetRemoteParamBool(RemoteParamName.DISABLE_CURRENCY_CRASH_POPUP) && MenuManager.Instance.GetMenu(currencyMenuName) != null
            && IAP.StoreManager.Instance.GetGameItemCount(IAP.GameItemID.continue_level) > 0);
    }

    /// <summary>
    /// Settles an open menu by ending the game and does nothing unless a crash is being handled.
    /// The level is unpaused before ShouldGameEnd is raised.
    /// </summary>
    public void EndGame()
    {
        if (IsHandlingCrash)
        {
            HandleMenusEndGame();
            IsHandlingCrash = false;
            GameManager.Instance.PauseLevel(false);
            if (endGameEvent == EndGameEvent.Crash)
            {
                Crash();
            }
            
            OnShouldGameEnd(CrashHandlingResult.EndGame);
        }
    }
    
    public void ContinueGame()
    {
        if (IsHandlingCrash)
        {
            ContinueAfterCountdown();
        }
    }

    /// <summary>
    /// IsHandlingCrash is cleared first so that a rewind started below can set it again. After a
    /// crash, the free protections are retried; if none applies, the player is still rescued by a
    /// forced rewind when recording, or by an invulnerability window otherwise. Either way the
    /// continue counts as an absorbed crash.
    /// </summary>
    private void ContinueAfterCountdown()
    {
        HandleMenusContinue();
        IsHandlingCrash = false;
        
        switch (endGameEvent)
        {
            case EndGameEvent.Crash:
                if (!TryStartCrashHandlingMethod())
                {
                    if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
                    {
                        HandleCrashWithRewindOnly();
                    }
                    else
                    {
                        HandleCrashWithInvulnerabilityOnly();
                    }
                }
                crashBlocksCount++;
                break;
            case EndGameEvent.OutOfTime:
                HandleCrashWithInvulnerabilityOnly();
                break;
        }

        OnShouldGameEnd(CrashHandlingResult.ContinueGame);
    }

    /// <summary>
    /// Ignored while handling is already under way, so only one menu is opened per crash.
    /// </summary>
    private void StartHandlingCrash(string menuName)
    {
        if (!IsHandlingCrash)
        {
            currentMenuName = menuName;
            IsHandlingCrash = true;
            GameManager.Instance.PauseLevel(true);
            MenuManager.Instance.OpenMenu(menuName, true);
        }
    }

    /// <summary>
    /// Declining the video-ad menu stores 1 in the UseAdPopupInterval pref and continuing through
    /// it stores 0; UseAdPopupInterval reads that value back as a bool.
    /// </summary>
    private void HandleMenusEndGame()
    {
        if (currentMenuName == videosMenuName)
        {
            RemotePrefsAgent.SetInt(PrefNamesInt.UseAdPopupInterval.ToString(), 1);
        }
    }

    private void HandleMenusContinue()
    {
        if (currentMenuName == videosMenuName)
        {
            RemotePrefsAgent.SetInt(PrefNamesInt.UseAdPopupInterval.ToString(), 0);
        }
        else if (currentMenuName == currencyMenuName || currentMenuName == continueCurrencyMenuName)
        {
            IAP.StoreManager.Instance.UseGameItem(IAP.GameItemID.continue_level);
        }
    }

    /// <summary>
    /// Example with invulnerabilityDuration 6 and invulStartTime 10: true at Time.time 15.9 and
    /// false from 16 on; false whenever invulStartTime is 0 or negative.
    /// </summary>
    public bool CrashProtectionActive()
    {
        return invulStartTime > 0 && (Time.time - invulStartTime) < invulnerabilityDuration;
    }

    /// <summary>
    /// With &amp;&amp; binding tighter than ||: Baby difficulty may be offered the protection IAP
    /// only while it is defined and not yet owned; other difficulties qualify only with recording
    /// on and no unlimited-chances purchase.
    /// </summary>
    public bool CanOfferProtection()
    {
        return Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Baby 
            && ProtectionInappDefined() && !IsProtectingInappPurchased() ||

            Settings.GameSettings.Instance.levelSettings.GameDifficulty != GameDifficulty.Baby &&
            GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled
            && !IsUnlimitedTimerRewindAvailable();
    }

    /// <summary>
    /// More time is offered outside Baby difficulty and only until the more-time item is owned.
    /// </summary>
    public bool CanOfferMoreTime()
    {
        return Settings.GameSettings.Instance.levelSettings.GameDifficulty != GameDifficulty.Baby && !IsMoreTimeInappPurchased();
    }

    private bool IsAsyncMultiplayerTournamentMode()
    {
        return Settings.GameSettings.Instance.levelSettings.GameplayType == GameplayType.AsyncMultiplayerTournament &&
            GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled;
    }

    /// <summary>
    /// Baby difficulty with recording on; this check comes before every other protection except
    /// tournament mode.
    /// </summary>
    private bool IsInvincibleModeTimeRewindAvailable()
    {
        return Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Baby && 
            GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled;
    }

    private bool IsFunModeTimeRewindAvailable()
    {
        return Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Fun && GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled &&
            crashBlocksCount == 1 && ProtectionInappDefined();
    }

    /// <summary>
    /// First crash of a level in Fun or Kids difficulty, and only when the protection IAP is not
    /// defined; when it is defined, second chance and fun-mode rewind take this one's place.
    /// </summary>
    private bool IsFreeTimeRewindAvailable()
    {
        return (Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Fun || Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Kids) 
            && GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled &&
            crashBlocksCount == 0 && !ProtectionInappDefined();

    }

    private bool IsUnlimitedTimerRewindAvailable()
    {
        return IAP.StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAP.IAPItemID.iap_unlimited_chances) && GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled;
    }

    /// <summary>
    /// Requires the protection IAP to be defined and crashBlocksCount to be 0. Baby difficulty must
    /// also own it, while Fun and Kids get it without a purchase.
    /// </summary>
    private bool IsSecondChanceAvailable()
    {
        return crashBlocksCount == 0 && ProtectionInappDefined() && 
            (Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Baby && IsProtectingInappPurchased() ||
            Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Fun ||
            Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Kids);
        
    }

    private bool ProtectionInappDefined()
    {
        return IAP.StoreManager.Instance.InappDefined(iapProtectionName);
    }

    private bool IsProtectingInappPurchased()
    {
        return IAP.StoreManager.Instance.ItemOrDependenciesPurchaseCheck(iapProtectionName);
    }

    private bool IsMoreTimeInappPurchased()
    {
        return IAP.StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAP.IAPItemID.iap_more_time);
    }

    public bool UseAdPopupInterval()
    {
        return ParkingGame.Util.IntToBool(RemotePrefsAgent.GetInt(PrefNamesInt.UseAdPopupInterval.ToString()));
    }

    /// <summary>
    /// The null check lets the event be raised safely with no listeners; the other On methods below
    /// follow the same pattern.
    /// </summary>
    private void OnShouldGameEnd(CrashHandlingResult crashResult)
    {
        if (ShouldGameEnd != null)
            ShouldGameEnd(crashResult);
    }

    private void OnInvulnerabilityStarted(float invulnerabilityTime)
    {
        if (InvulnerabilityStarted != null)
            InvulnerabilityStarted(invulnerabilityTime);
    }

    private void OnInvulnerabilityCanceled()
    {
        if (InvulnerabilityCanceled != null)
            InvulnerabilityCanceled();
    }

    private void OnCrashHandlingStarted()
    {
        if (CrashHandlingStarted != null)
            CrashHandlingStarted();
    }

    private void OnCrashHandlingCanceled()
    {
        if (CrashHandlingCanceled != null)
            CrashHandlingCanceled();
    }
}
