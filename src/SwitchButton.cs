/*
 * A toggle built on Button: each release flips a bool, shows it with the base pressed or released
 * visuals, and raises StateChange. The per-touch animations are disabled, so only the state drives
 * the look.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ObserverCollider))]
public class SwitchButton : Button {
	public bool defaultState;
	private bool state;
	public bool State {
		get {
			return state;
		}
		set {
			state = value;
			SetButtonVisualState();
			OnStateChange();
		}
	}
	
	public event Action<SwitchButton> Init;
	public event Action<bool, SwitchButton> StateChange;
	
	protected override void Start() {
		base.Start();
		State = defaultState;
		SetButtonVisualState();
		OnInit();
	}
	
	public override void HandleColliderTouchUp(ObserverTouch touch) {
		base.HandleColliderTouchUp(touch);
		// Runs after base raises ButtonUp, so ButtonUp listeners still see the previous state.
		state = !state;
		SetButtonVisualState();
		OnStateChange();
	}
	
	/// <summary>
	/// Updates the visuals but raises no StateChange.
	/// </summary>
	public void SetStateWithoutEvent(bool state) {
		this.state = state;
		SetButtonVisualState();
	}
	
	protected override void AnimateUp() {
	}
	
	protected override void AnimateDown() {
	}
	
	protected override void AnimateCancel() {
	}
	
	protected virtual void SetButtonVisualState() {
		if(State) {
			base.AnimateDown();
		}
		else {
			base.AnimateCancel();
		}
	}
	
	public virtual void OnInit() {
		if(Init != null) {
			Init(this);
		}
	}
	
	protected virtual void OnStateChange() {
		if(StateChange != null) {
			StateChange(state, this);
		}
	}
}
