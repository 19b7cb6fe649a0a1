using UnityEngine;

/// <summary>
/// Extend the standard observer collider with additional logics for touch input filtering
/// </summary>
[AddComponentMenu ("Animation2D/ExtendedObserverCollider")] 
public class ExtendedObserverCollider : ObserverCollider {
	public bool requirePreciseTap = true;
	bool isMoving;
	protected float sqrDistance;
	/// <summary>
	/// Compared squared: 5 * 5 = 25, so movement under 5 world units stays a tap.
	/// </summary>
	float movementDistanceClose = 5;
	Vector3 startWorldPosition;

	public override void OnTouchDown(ObserverTouch touch) {
		// Reset per touch so the previous gesture's distance doesn't carry over.
		sqrDistance = 0;
		isMoving = false;
		base.OnTouchDown(touch);
	}
	public override void OnTouchUp(ObserverTouch touch) {
		// Swallowed only when the touch left the tap radius and began moving.
		if (IsGestureTap(touch) || !isMoving)
			base.OnTouchUp (touch);
	}

	public override void OnBeginMove(ObserverTouch touch) {
		// ignore move events
		if (!IsGestureTap (touch))
			base.OnBeginMove(touch);
	}

	public override void OnMoving(ObserverTouch touch) {
		if (requirePreciseTap) {
			if ( !IsGestureTap (touch)) { // accept all taps
				if (isMoving)
					base.OnMoving (touch);
				// if not started moving, convert it to a begin move event
				else {
					// The first move past the radius becomes begin-move plus cancel, so the base
					// never reports this touch as a tap.
					isMoving = true;
					base.OnBeginMove (touch);

					// pretend to cancel since it's no longer a tap
					base.OnTouchCancel (touch);
				}
			}
		} else {
			base.OnMoving (touch);
		}
	
	}
	public override void OnEndMove(ObserverTouch touch) {
		if (!IsGestureTap(touch))
			base.OnEndMove(touch);
	}
	void MeasureDistance(ObserverTouch touch) {
		if (requirePreciseTap) {
			// get max distance to filter small fake user movements from recognition
			sqrDistance = Mathf.Max (sqrDistance, (touch.worldPosition - touch.startWorldPosition).sqrMagnitude);
		}
	}

	/// <summary>
	/// Also updates sqrDistance; with precise taps off, always true.
	/// </summary>
	protected bool IsGestureTap(ObserverTouch touch) {
		if (!requirePreciseTap)
			return true;

		// measure distance
		MeasureDistance (touch);

		// filtering
		if (sqrDistance < movementDistanceClose * movementDistanceClose)
			return true;
		
		return false;
	}

}
