/*
 * Animates a set of sprites as the rewind recorder changes state. Entering stateTransparent plays
 * the GameObjectAnimation forward, and any other state plays it in reverse. Nothing subscribes
 * when there is no recorder or recording is disabled.
 */
using UnityEngine;

public class MakeSpriteTransparentWithGameRecorderState : MonoBehaviour
{
	public GameStateRecorder.RecorderState stateTransparent;
	public GameObjectAnimation gameObjectAnimation;
	public exSprite[] sprites;
	
	void Start ()
	{
		if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
		{
			InitGameObjectAnimation();
		
			GameStateRecorder.Instance.StateChanged += HandleStateChanged;
		}
	}

	void InitGameObjectAnimation()
	{
		// Missing references are filled from this object, and the sprite list from all children
		// including inactive ones, before the start values are captured.
		if (gameObjectAnimation == null)
		{
			gameObjectAnimation = gameObject.GetComponent<GameObjectAnimation>();
		}
		if (sprites == null || sprites.Length == 0)
		{
			sprites = GetComponentsInChildren<exSprite>(true);
		}
		gameObjectAnimation.sprites = sprites;
		gameObjectAnimation.InitStartValues();
	}


	void OnDestroy()
	{
		if (GameStateRecorder.Instance != null)
		{
			GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
		}
	}

	void HandleStateChanged(GameStateRecorder.RecorderState state)
	{
		SetState(state);
	}

	void SetState()
	{
		if (GameStateRecorder.Instance != null)
		{
			SetState(GameStateRecorder.Instance.State);
		}
	}

	void SetState(GameStateRecorder.RecorderState elementState)
	{
		if (elementState == stateTransparent)
		{
			// When the component is disabled or the object is inactive, the animation jumps to the
			// end frame of the chosen direction instead of playing.
			if (enabled && gameObject.activeInHierarchy)
			{
				gameObjectAnimation.Play();
			}
			else
			{
				gameObjectAnimation.SetLastFrame();
			}
		}
		else
		{
			if (enabled && gameObject.activeInHierarchy)
			{
				gameObjectAnimation.PlayReverse();
			}
			else
			{
				gameObjectAnimation.SetLastFrameReversed();
			}
		}
	}
}
