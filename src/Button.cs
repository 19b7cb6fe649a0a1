/*
 * Turns the base class's touch down, up and cancel callbacks into a Down/Up state, a visual
 * reaction and the ButtonDown, ButtonUp and ButtonCancel events. buttonAnimationType picks the
 * visual reaction: play and rewind a GameObjectAnimation, swap which of two state objects is
 * active, or nothing. Subclasses replace the visuals by overriding the Animate methods, and change
 * when events fire by overriding the On methods.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ObserverCollider))]
public class Button : GUIMember {
	
	/// <summary>
	/// Selects the branch taken by Start, OnEnable and every Animate method; None makes all of them
	/// do nothing.
	/// </summary>
	public ButtonAnimationType buttonAnimationType;
	[Serializable]
	public class StateObjects {
		/// <summary>
		/// With GameObjectEnabling, stateUp is active while released and stateDown while pressed;
		/// EnableState skips either one if it is unassigned.
		/// </summary>
		public GameObject stateUp;
		public GameObject stateDown;
	}
	public GameObjectAnimation gameObjectAnimation;
	public StateObjects buttonStates;

	public enum ButtonAnimationType {
		GameObjectAnimation,
		GameObjectEnabling,
		None
	}

	public enum ButtonState {
		Up,
		Down
	}
	public ButtonState buttonState;

	protected bool wasStarted;
	
	public event Action<Button> ButtonUp;
	public event Action<Button> ButtonDown;
	public event Action<Button> ButtonCancel;
	
	protected override void Start() {
		base.Start();
		switch(buttonAnimationType) {
			case ButtonAnimationType.GameObjectAnimation:
				if(gameObjectAnimation != null) {
					// Lets a release that happens while the press animation is still playing
					// rewind it once it ends; OnDestroy removes this handler.
					gameObjectAnimation.AnimationFinished += HandleAnimationFinished;
				}
				break;
			case ButtonAnimationType.GameObjectEnabling:
				EnableState(false);
				break;
		}
		
		wasStarted = true;
	}
	
	protected override void OnEnable() {
		// Each enable resets the visuals to the released look before the base runs; AnimateCancel
		// only rewinds once the animation has its start values.
		AnimateCancel();
		base.OnEnable();
		if(buttonAnimationType == ButtonAnimationType.GameObjectEnabling) {
			EnableState(false);
		}
	}
	
	private void OnDestroy() {
		if(gameObjectAnimation != null) {
			gameObjectAnimation.AnimationFinished -= HandleAnimationFinished;
		}
	}
	
	public override void HandleColliderTouchDown(ObserverTouch touch) {
		base.HandleColliderTouchDown(touch);
		buttonState = ButtonState.Down;
		// AnimateDown runs only while the object is active in the hierarchy, but ButtonDown is
		// raised either way.
		if(gameObject.activeInHierarchy) {
			AnimateDown();
		}
		OnButtonDown();
	}
	
	public override void HandleColliderTouchCancel (ObserverTouch touch) {
		buttonState = ButtonState.Up;
		AnimateCancel();
		OnButtonCancel();
	}
	
	public override void HandleColliderTouchUp(ObserverTouch touch) {
		base.HandleColliderTouchUp(touch);
		buttonState = ButtonState.Up;
		AnimateUp();
		OnButtonUp();
	}
	
	protected virtual void AnimateDown() {
		switch(buttonAnimationType) {
			case ButtonAnimationType.GameObjectAnimation:
				if(gameObjectAnimation != null && !gameObjectAnimation.IsPlaying) {
					gameObjectAnimation.Play();
				}
				break;
			case ButtonAnimationType.GameObjectEnabling:
				EnableState(true);
				break;
		}
	}
	
	protected virtual void AnimateUp() {
		switch(buttonAnimationType) {
			case ButtonAnimationType.GameObjectAnimation:
				// A playing press animation is left to finish; HandleAnimationFinished then
				// rewinds it, because buttonState is already Up.
				if(gameObjectAnimation != null && !gameObjectAnimation.IsPlaying) {
					gameObjectAnimation.Stop();
					gameObjectAnimation.Rewind();
				}
				break;
			case ButtonAnimationType.GameObjectEnabling:
				EnableState(false);
				break;
		}
	}
	
	protected virtual void AnimateCancel() {
		switch(buttonAnimationType) {
			case ButtonAnimationType.GameObjectAnimation:
				if(gameObjectAnimation != null && gameObjectAnimation.StartValuesInitialized) {
					gameObjectAnimation.Stop();
					gameObjectAnimation.Rewind();
				}
				break;
			case ButtonAnimationType.GameObjectEnabling:
				EnableState(false);
				break;
		}
	}
	
	private void HandleAnimationFinished(GameObjectAnimation obj) {
		// While the touch is still held, the animation stays on its last frame; it is rewound only
		// once the button is released.
		if(buttonState == ButtonState.Up) {
			gameObjectAnimation.Rewind();
		}
	}
	
	private void EnableState(bool isButtonDown) {
		if(isButtonDown) {
			if(buttonStates.stateUp) {
				buttonStates.stateUp.SetActive(false);
			}
			if(buttonStates.stateDown) {
				buttonStates.stateDown.SetActive(true);
			}
		}
		else {
			if(buttonStates.stateUp) {
				buttonStates.stateUp.SetActive(true);
			}
			if(buttonStates.stateDown) {
				buttonStates.stateDown.SetActive(false);
			}
		}
	}
	
	protected virtual void OnButtonUp() {
		// ButtonUp is suppressed while this component is disabled, unlike ButtonDown and
		// ButtonCancel.
		if(ButtonUp != null && enabled) {
			ButtonUp(this);
		}
	}
		
	protected virtual void OnButtonDown() {
		if(ButtonDown != null) {
			ButtonDown(this);
		}
	}
		
	protected virtual void OnButtonCancel() {
		if(ButtonCancel != null) {
			ButtonCancel(this);
		}
	}
}
