using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Manages messages to be displayed on screen, such as countdown, checkpoint messages
/// and more
/// </summary>
public class MessageManager : MonoBehaviour
{
    #region Public events

    /// <summary>
    /// Raised when the countdown has finished
    /// </summary>
    public event Action CountdownFinished;

    /// <summary>
    /// Raised when the countdown has been canceled
    /// </summary>
    public event Action CountdownCanceled;

    #endregion

    /// <summary>
    /// Display time passed to the warning messages and also the lock time of WarningMessageTimer,
    /// so a new warning can only appear after the previous one has had time to leave the screen.
    /// </summary>
    private float warningMessageDuration = 4f;

    /// <summary>
    /// How much time the numbers (3, 2, 1) should remain on screen on countdown
    /// </summary>
    private float countdownDisplayTime = .4f;

    /// <summary>
    /// How much time the animation should take to pop in and pop out
    /// </summary>
    private float countdownAnimationTime = .2f;

    /// <summary>
    /// Whether there is a countdown running or not
    /// </summary>
    public bool CountDownRunning { get; private set; }

    /// <summary>
    /// Set by WarningMessageTimer for every warning, not only "Turn around!", so it blocks both
    /// warning kinds while either one is shown.
    /// </summary>
    private bool turnAroundActive;
    private bool waypointActive;
    /// <summary>
    /// Id of the countdown number currently on screen, kept so StopCountDown can remove it midway
    /// through the countdown.
    /// </summary>
    private int lastMessageId;
    private static MessageManager instance;

    /// <summary>
    /// Instance to the MessageManager used as a Singleton
    /// </summary>
    public static MessageManager Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed instance as null, so the
            // lookup runs again after a scene change.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(MessageManager)) as MessageManager;
            }

            return instance;
        }
    }

    private void Start()
    {
        // Subscribes in Start, so GameManager.Instance must already exist by then; there is no
        // null check here.
        ParkingGame.Gameplay.GameManager.Instance.LevelLoaded += HandleLevelManagerInstanceLevelLoaded;
        ParkingGame.Gameplay.GameManager.Instance.GameRestart += HandleGameStop;
        ParkingGame.Gameplay.GameManager.Instance.GameFinished += HandleGameStop;
    }

    private void OnDestroy()
    {
        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameStop;
            ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameStop;
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded -= HandleLevelManagerInstanceLevelLoaded;
        }
    }

    #region Handlers

    /// <summary>
    /// Handles level manager instance on game stop event
    /// </summary>
    private void HandleGameStop()
    {
        StopCountDown();
    }

    /// <summary>
    /// Handles level manager instance on level loaded event
    /// </summary>
    private void HandleLevelManagerInstanceLevelLoaded()
    {
        // Handlers are added on every level load with no matching removal, so a vehicle object
        // that survives several loads gets one more subscription each time.
        InitVehicleHandlers();
    }

    private void InitVehicleHandlers()
    {
        if (ParkingGame.Gameplay.GameManager.Instance.Vehicle != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.Vehicle.EndGameTriggerEntered += HandleCarInstanceEndGameTriggerEntered;
        }

        if (ParkingGame.Gameplay.GameManager.Instance.Trailers != null)
        {
            for (int i = 0; i < ParkingGame.Gameplay.GameManager.Instance.Trailers.Length; i++)
            {
                ParkingGame.Gameplay.GameManager.Instance.Trailers[i].EndGameTriggerEntered += HandleTrailerInstanceEndGameTriggerEntered;
            }
        }
    }

    private void HandleTrailerInstanceEndGameTriggerEntered(Transform obj, int trailerIndex)
    {
        CheckForWarningMessages();
        // trailerIndex is used directly as an index, so it must be within the current Trailers
        // array.
        if (!ParkingGame.Gameplay.GameManager.Instance.Trailers[trailerIndex].CorrectApproachAngle)
        {
            CheckForBackwardsMessage();
        }
    }

    private void HandleCarInstanceEndGameTriggerEntered(Transform obj)
    {
        CheckForWarningMessages();
        if (!ParkingGame.Gameplay.GameManager.Instance.Vehicle.CorrectApproachAngle)
        {
            CheckForBackwardsMessage();
        }
    }

    #endregion

    private void CheckForWarningMessages()
    {
        // A missed course takes priority; the backwards check can still run after it but is
        // blocked by the warning lock this call sets.
        if (!ParkingGame.Waypoints.WaypointManager.Instance.VisitedAll)
        {
            CheckForWaypointMessage();
        }
    }

    /// <summary>
    /// Displays a message warning the player that he has missed a waypoint
    /// </summary>
    private void CheckForWaypointMessage()
    {
        // Both checks test the same flags, so at most one warning is shown per
        // warningMessageDuration, whichever trigger comes first.
        if (!turnAroundActive && !waypointActive)
        {
            StartCoroutine(WarningMessageTimer());
            MessageDisplayManager.Instance.DisplayMessage("Complete the\ncourse first!", MessageStyle.Warning, 0.5f, warningMessageDuration);
        }
    }

    private void CheckForBackwardsMessage()
    {
        if (!turnAroundActive && !waypointActive)
        {
            StartCoroutine(WarningMessageTimer());
            MessageDisplayManager.Instance.DisplayMessage("Turn around!", MessageStyle.Warning, 0.5f, warningMessageDuration);
        }
    }

    /// <summary>
    /// Sets turnAroundActive to false after some time has passed.
    /// </summary>
    private IEnumerator WarningMessageTimer()
    {
        turnAroundActive = true;
        yield return new WaitForSeconds(warningMessageDuration);
        turnAroundActive = false;
    }

    /// <summary>
    /// Plays a countdown that will display "3!", "2!" and "1!" as separate messages
    /// </summary>
    public void PlayCountDown()
    {
        // The coroutine is started and stopped by its string name; StopCoroutine by name only
        // matches coroutines started with the string overload, so both calls must keep using the
        // name.
        StopCoroutine("CountDownCoroutine");

        CountDownRunning = true;
        StartCoroutine("CountDownCoroutine");
    }

    /// <summary>
    /// Stops any countdown that may be running, and also clears the messages being shown
    /// </summary>
    public void StopCountDown()
    {
        // Cleared before stopping so a countdown loop that is still waiting sees it as false and
        // never raises CountdownFinished.
        CountDownRunning = false;

        StopCoroutine("CountDownCoroutine");
        MessageDisplayManager.Instance.StopMessageDisplay(lastMessageId);

        // Raised even when no countdown was running, because every game restart and game finish
        // calls this.
        OnCountdownCanceled();
    }

    /// <summary>
    /// Menages the countdown at start, the one that says "3!", "2!" and "1!"
    /// </summary>
    private IEnumerator CountDownCoroutine()
    {
        CountDownRunning = true;
        int displayValue = 3;

        MessageStyle ms = new MessageStyle();
        ms.outline = true;

        // Each number stays for pop-in time plus display time: 0.2 + 0.4 = 0.6 s, so the whole
        // countdown lasts about 1.8 s.
        float displayTime = countdownAnimationTime + countdownDisplayTime;

        while (displayValue > 0)
        {
            if (displayValue == 1)
            {
                ms.color = Color.red;
            }
            else if (displayValue == 2)
            {
                ms.color = new Color(1.00f, 0.66f, 0.00f);
            }
            else if (displayValue == 3)
            {
                ms.color = new Color(0.29f, 0.69f, 0.02f);
            }

            lastMessageId = MessageDisplayManager.Instance.DisplayMessage(displayValue.ToString(), ms, countdownAnimationTime, countdownDisplayTime);

            // Uses real time, so the countdown keeps its pace even when Time.timeScale is 0 or
            // slowed.
            float timer = Time.realtimeSinceStartup;

            // Wait for the desired amount of time to elapse
            while ((Time.realtimeSinceStartup - timer) < displayTime && CountDownRunning)
            {
                yield return new WaitForEndOfFrame();
            }

            displayValue--;

            MessageDisplayManager.Instance.StopMessageDisplay(lastMessageId);
        }

        // Only a countdown that ran to the end raises CountdownFinished; one cut short by
        // StopCountDown raised CountdownCanceled instead.
        if (CountDownRunning)
        {
            CountDownRunning = false;
            OnCountdownFinished();
        }
    }

    #region Other methods

    private void OnCountdownFinished()
    {
        if (CountdownFinished != null)
            CountdownFinished();
    }

    private void OnCountdownCanceled()
    {
        if (CountdownCanceled != null)
            CountdownCanceled();
    }

    #endregion
}
