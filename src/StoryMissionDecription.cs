/*
 * Opens the mission description menu once the story dialog finishes, but only on levels with index
 * 0, 2, 4 or 6, and pauses the level with PauseLevel(true) first. It subscribes to
 * StoryManager.DialogFinished in Awake and unsubscribes after the first dialog finishes or when
 * the game starts, so dialogs after that point do not open the menu. It also has a cached
 * singleton lookup and a MissionDescriptionClosed event that it raises only when
 * OnMissionDescriptionClosed is called.
 */
using System;
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Story;

public class StoryMissionDecription : MonoBehaviour 
{
    private static StoryMissionDecription instance;
    
    void Awake()
    {
        if(ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded += HandleLevelLoaded;
            ParkingGame.Gameplay.GameManager.Instance.GameStarted += HandleGameStarted;
        }

		if(ParkingGame.Story.StoryManager.Instance != null)
		{
			ParkingGame.Story.StoryManager.Instance.DialogFinished += HandleDialogFinished;
		}
    }

    /// <summary>
    /// Once the game starts, all subscriptions are dropped, so a later story dialog does not reopen
    /// the mission description.
    /// </summary>
    void HandleGameStarted ()
    {
        if(ParkingGame.Story.StoryManager.Instance != null)
        {
            ParkingGame.Story.StoryManager.Instance.DialogFinished -= HandleDialogFinished;
        }

        if(ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            ParkingGame.Gameplay.GameManager.Instance.GameStarted -= HandleGameStarted;
        }
    }
    
    void HandleDialogFinished()
    {
        if(ParkingGame.Story.StoryManager.Instance != null)
        {
            // Unsubscribing first makes this run at most once per instance.
            ParkingGame.Story.StoryManager.Instance.DialogFinished -= HandleDialogFinished;
        }

        if (ParkingGame.Gameplay.GameManager.Instance.LevelIndex == 0 ||
            ParkingGame.Gameplay.GameManager.Instance.LevelIndex == 2 ||
            ParkingGame.Gameplay.GameManager.Instance.LevelIndex == 4 ||
            ParkingGame.Gameplay.GameManager.Instance.LevelIndex == 6) 
            
        {
            ParkingGame.Gameplay.GameManager.Instance.PauseLevel(true);
            MenuManager.Instance.OpenMenu("MissionDescription", true);
        }
    }

    void OnDestroy()
    {
        if(ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            ParkingGame.Gameplay.GameManager.Instance.GameStarted -= HandleGameStarted;
        }
   

        if(ParkingGame.Story.StoryManager.Instance != null)
        {
            ParkingGame.Story.StoryManager.Instance.DialogFinished -= HandleDialogFinished;
        }
    }
    
    void HandleLevelLoaded()
    {
    }
    
    /// <summary>
    /// Looks up the scene's instance on first use and caches it.
    /// </summary>
    public static StoryMissionDecription Instance
    {
        get
        {
            if(instance == null)
            {
                instance = FindObjectOfType(typeof(StoryMissionDecription)) as StoryMissionDecription;
            }
            return instance;
        }
    }

    public event Action MissionDescriptionClosed;

    /// <summary>
    /// Raises MissionDescriptionClosed; nothing in this class calls it.
    /// </summary>
    public void OnMissionDescriptionClosed()
    {
        if (MissionDescriptionClosed != null)
        {
            MissionDescriptionClosed();
        }
    }

}
