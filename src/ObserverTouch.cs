using UnityEngine;

/// <summary>
/// One finger (or the mouse) on the GUI camera, as DragObserver tracks it from press to release.
/// Positions are in screen pixels (position) and in the GUI camera's world (the rest).
/// </summary>
public class ObserverTouch {
	public int fingerId;
	public Vector3 position;
	public Vector3 worldPosition;
	public Vector3 startWorldPosition;
	/// <summary>
	/// World movement since the previous frame of this touch.
	/// </summary>
	public Vector3 deltaWorldPosition;
	/// <summary>
	/// The collider the touch began on; null when it began on none or was cancelled.
	/// </summary>
	public ObserverCollider touchCollider;
	public bool multiTouch;
	public bool isMoving;
}
