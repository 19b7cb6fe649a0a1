/*
 * Drives the follow-vehicle HUD. The bar's zone changes become DistanceBracket values raised
 * through WarningDistanceChanged. Two round timers, one for visibility and one for distance,
 * forward their TimePassed as VisibilityTimePassed and DistanceTimePassed. The indicator has a
 * show/hide animation. Awake binds only Init to VehicleLoaded. In the first follow level, Init
 * swaps itself for HandleLevelLoaded and binds every other event once. Each later vehicle load
 * then only resets the state through HandleLevelLoaded.
 */
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Story;
using UnityEngine;
using System;
using CyroRex;
using ParkingGame.Levels;

public class FollowIndicator : MonoBehaviour 
{

	public RoundProgress roundProgressVisibility;
	public RoundProgress roundProgressDistance;
    public BarProgress barProgress;
    public TranslatePosition carIndicator;
    
    public GameObjectAnimation gameObjectAnimation;

    /// <summary>
    /// Reflects the visibility timer only, not the distance timer.
    /// </summary>
    public bool IsRunning
    {
        get { return roundProgressVisibility.IsRunning; }
    }

    public float Progress
    {
        get { return barProgress.Progress; }
        set { barProgress.Progress = value; }
    }

    /// <summary>
    /// Only ShowIndicator sets this to true. Level load and HideIndicator set it to false.
    /// </summary>
    public bool IsEnabled { get; private set; }

    /// <summary>
    /// HandleZoneChanged maps bar zone 0 to TooFar, 1 to JustRight and 2 to TooClose.
    /// </summary>
    public enum DistanceBracket
    {
        TooClose,
        JustRight,
        TooFar
    }

    private DistanceBracket _distance;
    public DistanceBracket distance { get { return _distance; } }

    public event Action<DistanceBracket> WarningDistanceChanged;
    private void OnWarningDistanceChanged(DistanceBracket bracket)
    {
        if (WarningDistanceChanged != null)
            WarningDistanceChanged(bracket);
    }

    public event Action VisibilityTimePassed;
    private void OnVisibilityTimePassed()
    {
        if (VisibilityTimePassed != null)
            VisibilityTimePassed();
    }

    public event Action DistanceTimePassed;
    private void OnDistanceTimePassed()
    {
        if (DistanceTimePassed != null)
            DistanceTimePassed();
    }

    /// <summary>
    /// Found by a scene search on first access and cached afterwards. It is null if no
    /// FollowIndicator exists.
    /// </summary>
    private static FollowIndicator instance;
    public static FollowIndicator Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(FollowIndicator)) as FollowIndicator;

            return instance;
        }
    }
	
    #region initializations
    /// <summary>
    /// Init runs at each vehicle load until a follow level loads; later loads go to
    /// HandleLevelLoaded.
    /// </summary>
    private void Awake()
    {
        GameManager.Instance.VehicleLoaded += Init;
    }

    /// <summary>
    /// Unbinds from every source Init may have bound. Removing a handler that was never added to a
    /// C# event does nothing, so this also works when Init never reached a follow level.
    /// </summary>
    private void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;
            GameManager.Instance.EndGameAnimationStarted -= HandleEndGameAnimationStarted;
            GameManager.Instance.VehicleLoaded -= Init;
        }

        if (roundProgressVisibility)
        {
            roundProgressVisibility.TimePassed -= HandleTimePassed;
            roundProgressVisibility.gameObject.SetActive(false);
        }

        if (roundProgressDistance)
        {
            roundProgressDistance.TimePassed -= HandleTimePassedDistance;
            roundProgressDistance.gameObject.SetActive(false);
        }

        if (barProgress)
            barProgress.ZoneChanged -= HandleZoneChanged;

        if (GhostManager.Instance != null)
            GhostManager.Instance.GhostLoaded -= HandleGhostLoaded;
    }

    /// <summary>
    /// Replays the current zone so listeners get a bracket once the ghost is present.
    /// </summary>
    private void HandleGhostLoaded()
    {
        HandleZoneChanged(barProgress.zone);
    }

    private void Init()
    {
        // In non-follow levels everything is hidden and no events are bound, so a follow level
        // loaded later in this scene still binds them.
        if (!(GameManager.Instance.FinishMonitor is FollowVehicleFinish))
        {
            HideVisibilityTimer();
            HideDistanceTimer();
            HideIndicator();
            return;
        }

        // Swapping handlers stops this one-time binding from running again at the next load, which
        // would stack duplicate handlers.
        GameManager.Instance.VehicleLoaded -= Init;
        GameManager.Instance.VehicleLoaded += HandleLevelLoaded;

        if (GhostManager.Instance != null)
            GhostManager.Instance.GhostLoaded += HandleGhostLoaded;

        // The ghost may have loaded before the handler was bound, so it is handled once here.
        if (GhostManager.Instance != null && GhostManager.Instance.IsLoaded)
            HandleGhostLoaded();

        GameManager.Instance.EndGameAnimationStarted += HandleEndGameAnimationStarted;
        roundProgressVisibility.TimePassed += HandleTimePassed;
        roundProgressDistance.TimePassed += HandleTimePassedDistance;

        barProgress.ZoneChanged += HandleZoneChanged;

        // This load already reached Init, so the per-level reset must run directly now.
        HandleLevelLoaded();
    }

    /// <summary>
    /// Resets the state for each vehicle load. Progress goes to 0.5, both timers are stopped and
    /// hidden, and the animation is rewound rather than played in reverse. The car indicator is
    /// also shown again.
    /// </summary>
    private void HandleLevelLoaded()
    {
        Progress = 0.5f;

        roundProgressVisibility.gameObject.SetActive(false);
        roundProgressDistance.gameObject.SetActive(false);
        IsEnabled = false;

        if (gameObjectAnimation != null)
            gameObjectAnimation.Rewind();

		if (carIndicator)
			carIndicator.gameObject.SetActive(true);

        HideVisibilityTimer();
        HideDistanceTimer();
    }
    #endregion

    private void HandleEndAnimationStarted()
    {
		if (carIndicator)
			carIndicator.gameObject.SetActive(false);
    }

    private void HandleEndGameAnimationStarted()
    {
        HideIndicator();
    }

    /// <summary>
    /// Hidden again by level load, by HideIndicator and by the end-game animation start.
    /// </summary>
    public void ShowIndicator()
    {
        IsEnabled = true;

        if (gameObjectAnimation != null)
            gameObjectAnimation.Play();
    }

    public void HideIndicator()
    {
        IsEnabled = false;

        if (gameObjectAnimation != null)
            gameObjectAnimation.PlayReverse();
    }

    /// <summary>
    /// Activates the ring and starts a progress of the given time. When the ring raises TimePassed,
    /// VisibilityTimePassed is raised.
    /// </summary>
    public void ShowVisibilityTimer(float time)
    {
        if (roundProgressVisibility != null)
        {
            roundProgressVisibility.gameObject.SetActive(true);
            roundProgressVisibility.PlayProgress(time);
        }
    }

    /// <summary>
    /// Stops the progress before deactivating the ring.
    /// </summary>
    public void HideVisibilityTimer()
    {
        if (roundProgressVisibility != null)
        {
            roundProgressVisibility.StopProgress();
            roundProgressVisibility.gameObject.SetActive(false);
        }
    }
	
	public void ShowDistanceTimer(float time)
	{
		if (roundProgressDistance != null)
		{
			roundProgressDistance.gameObject.SetActive(true);
			roundProgressDistance.PlayProgress(time);
		}
	}
	
	public void HideDistanceTimer()
	{
		if (roundProgressDistance != null)
		{
			roundProgressDistance.StopProgress();
			roundProgressDistance.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Stores the bracket for the distance property before notifying. Zone values other than 0, 1
    /// and 2 change nothing and raise no event.
    /// </summary>
    private void HandleZoneChanged(int zone)
    {
        switch (zone)
        {
            case 1:
                _distance = DistanceBracket.JustRight;
                OnWarningDistanceChanged(DistanceBracket.JustRight);
                break;
            case 0:
                _distance = DistanceBracket.TooFar;
                OnWarningDistanceChanged(DistanceBracket.TooFar);
                break;
            case 2:
                _distance = DistanceBracket.TooClose;
                OnWarningDistanceChanged(DistanceBracket.TooClose);
                break;
        }
    }

    private void HandleTimePassedDistance()
    {
		OnDistanceTimePassed();
    }

    private void HandleTimePassed()
    {
        OnVisibilityTimePassed();
    }
}
