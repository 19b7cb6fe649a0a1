using UnityEngine;
using System;

/// <summary>
/// Slider whose knob lies between two markers; Value 0 puts it on valueMin, 1 on valueMax. Dragging
/// on the collider moves the knob and raises ValueChanged.
/// </summary>
[RequireComponent(typeof(ObserverCollider))]
public class DragSlider : MonoBehaviour {
	public Transform knob;
	public Transform valueMin;
	public Transform valueMax;

	public float Value { get; private set; }

	public event Action<float> ValueChanged;

	void Awake() {
		ObserverCollider observerCollider = GetComponent<ObserverCollider>();
		observerCollider.TouchDown += HandleTouch;
		observerCollider.Moving += HandleTouch;
	}

	/// <summary>
	/// The touch is projected onto the line between the markers.
	/// </summary>
	void HandleTouch(ObserverTouch touch) {
		Vector3 line = valueMax.position - valueMin.position;
		SetValueWithoutEvent(Vector3.Dot(touch.worldPosition - valueMin.position, line) / line.sqrMagnitude);
		if (ValueChanged != null) {
			ValueChanged(Value);
		}
	}

	public void SetValueWithoutEvent(float value) {
		Value = Mathf.Clamp01(value);
		knob.position = Vector3.Lerp(valueMin.position, valueMax.position, Value);
	}
}
