using UnityEngine;

/// <summary>
/// Receives the touches DragObserver hit-tests against the BoxCollider on this object and raises
/// them as events. Subclasses filter them by overriding the On* handlers.
/// </summary>
[AddComponentMenu ("Animation2D/ObserverCollider")]
[RequireComponent(typeof(BoxCollider))]
public class ObserverCollider : MonoBehaviour {
	/// <summary>
	/// When set, a touch that moves off the collider is cancelled there.
	/// </summary>
	public bool cancelOnExitCollider = true;

	public event ObserverColliderTouchEventHandler TouchDown;
	public event ObserverColliderTouchEventHandler TouchUp;
	public event ObserverColliderTouchEventHandler TouchCancel;
	public event ObserverColliderTouchEventHandler BeginMove;
	public event ObserverColliderTouchEventHandler Moving;
	public event ObserverColliderTouchEventHandler EndMove;

	public virtual void OnTouchDown(ObserverTouch touch) {
		if (TouchDown != null)
			TouchDown(touch);
	}

	public virtual void OnTouchUp(ObserverTouch touch) {
		if (TouchUp != null)
			TouchUp(touch);
	}

	public virtual void OnTouchCancel(ObserverTouch touch) {
		if (TouchCancel != null)
			TouchCancel(touch);
	}

	public virtual void OnBeginMove(ObserverTouch touch) {
		if (BeginMove != null)
			BeginMove(touch);
	}

	public virtual void OnMoving(ObserverTouch touch) {
		if (Moving != null)
			Moving(touch);
	}

	public virtual void OnEndMove(ObserverTouch touch) {
		if (EndMove != null)
			EndMove(touch);
	}
}
