/*
 * Animates a HUD element in step with story dialogs and the end of the game. When a dialog starts,
 * the animation jumps to its last frame. When the dialog finishes, or the mission description
 * closes if that singleton exists, it plays in reverse. When the end-game animation starts, it
 * plays forward. When the game finishes, it is stopped and rewound if placeOnScreenAtEndGame is
 * set. Story events are bound in Awake and GameManager events in OnEnable, so the two are bound
 * for different lifetimes.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Story;

public class HUDElementAnimationController : MonoBehaviour
{
	public GameObjectAnimation gameObjectAnimation;
	public GUIMember[]		   guiMembers;

    public bool placeOnScreenAtEndGame = true;

	private void Awake()
	{
		if (StoryManager.Instance != null)
		{
			StoryManager.Instance.DialogStarted += HandleDialogStarted;

            if (StoryMissionDecription.Instance != null)
                StoryMissionDecription.Instance.MissionDescriptionClosed += HandleDialogFinished;
            else
			    StoryManager.Instance.DialogFinished += HandleDialogFinished;
		}
	}

	/// <summary>
	/// Starts from the rewound pose and initializes every non-null GUI member once.
	/// </summary>
	private void Start()
	{
		if (gameObjectAnimation == null)
			gameObjectAnimation = GetComponent<GameObjectAnimation>();

		gameObjectAnimation.Rewind();

		for (int i = 0; i < guiMembers.Length; i++)
		{
			if (guiMembers[i] != null)			
				guiMembers[i].Initialize();
		}
	}

	/// <summary>
	/// Story events stay bound while the object is inactive, so inactive objects skip the animation
	/// here.
	/// </summary>
	private void HandleDialogFinished()
	{
		if (gameObject.activeInHierarchy)
			gameObjectAnimation.PlayReverse();
	}

	private void HandleDialogStarted()
	{
		if (gameObject.activeInHierarchy)
			gameObjectAnimation.SetLastFrame();
	}

	/// <summary>
	/// Removes both dialog-finish bindings whichever one Awake chose, since removing an unbound
	/// handler does nothing.
	/// </summary>
	private void OnDestroy()
	{
		if (GameManager.Instance != null)
			GameManager.Instance.EndGameAnimationStarted -= HandleAnimationStarted;

		if (GameManager.Instance != null)
			GameManager.Instance.GameFinished -= HandleGameFinished; 

		if (StoryManager.Instance != null)
		{
			StoryManager.Instance.DialogStarted -= HandleDialogStarted;
			StoryManager.Instance.DialogFinished -= HandleDialogFinished;
		}

        if (StoryMissionDecription.Instance != null)
            StoryMissionDecription.Instance.MissionDescriptionClosed -= HandleDialogFinished;
	}

	private void OnEnable()
	{
		GameManager.Instance.EndGameAnimationStarted += HandleAnimationStarted;
		GameManager.Instance.GameFinished += HandleGameFinished; 
	}

	private void OnDisable()
	{
		if (GameManager.Instance != null)
			GameManager.Instance.EndGameAnimationStarted -= HandleAnimationStarted;

		if (GameManager.Instance != null)
			GameManager.Instance.GameFinished -= HandleGameFinished; 
	}

	private void HandleAnimationStarted()
	{
		if (gameObjectAnimation != null)
			gameObjectAnimation.Play();
	}

	/// <summary>
	/// Stopping first keeps a running end-game animation from moving the element after the rewind.
	/// </summary>
	private void HandleGameFinished()
	{
        if (gameObjectAnimation != null && placeOnScreenAtEndGame)
		{
			gameObjectAnimation.Stop();
			gameObjectAnimation.Rewind();
		}
	}
}
