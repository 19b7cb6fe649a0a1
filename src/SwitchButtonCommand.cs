using UnityEngine;

/// <summary>
/// Action of the SwitchButton on this object, called on every change of its state.
/// </summary>
[RequireComponent(typeof(SwitchButton))]
public class SwitchButtonCommand : MonoBehaviour {

	public SwitchButton button;

	protected virtual void Awake() {
		button = GetComponent<SwitchButton>();
		button.StateChange += HandleButtonStateChange;
	}

	protected virtual void HandleButtonStateChange(bool state, SwitchButton button) {
	}
}
