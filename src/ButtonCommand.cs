using UnityEngine;

/// <summary>
/// Action of the Button on this object: a completed tap (ButtonUp) calls HandleButtonUp, which by
/// default calls HandlePressed. Subclasses override either.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonCommand : MonoBehaviour {

	protected Button button;

	protected virtual void Awake() {
		button = GetComponent<Button>();
		button.ButtonUp += HandleButtonUp;
	}

	protected virtual void HandleButtonUp(Button button) {
		HandlePressed(button);
	}

	protected virtual void HandlePressed(Button button) {
	}
}
