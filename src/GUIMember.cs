using UnityEngine;

/// <summary>
/// Base of touch-driven GUI parts: routes the events of the ObserverCollider on this object to the
/// HandleCollider* methods, which subclasses override.
/// </summary>
[RequireComponent(typeof(ObserverCollider))]
public class GUIMember : MonoBehaviour {

	protected ObserverCollider observerCollider;

	protected virtual void Awake() {
	}

	protected virtual void Start() {
		Initialize();
	}

	protected virtual void OnEnable() {
	}

	/// <summary>
	/// Hooks the collider events; called from Start, and safe to call earlier or again.
	/// </summary>
	public void Initialize() {
		if (observerCollider != null) {
			return;
		}
		observerCollider = GetComponent<ObserverCollider>();
		observerCollider.TouchDown += HandleColliderTouchDown;
		observerCollider.TouchUp += HandleColliderTouchUp;
		observerCollider.TouchCancel += HandleColliderTouchCancel;
		observerCollider.EndMove += HandleColliderEndMove;
	}

	public virtual void HandleColliderTouchDown(ObserverTouch touch) {
	}

	public virtual void HandleColliderTouchUp(ObserverTouch touch) {
	}

	public virtual void HandleColliderTouchCancel(ObserverTouch touch) {
	}

	public virtual void HandleColliderEndMove(ObserverTouch touch) {
	}
}
