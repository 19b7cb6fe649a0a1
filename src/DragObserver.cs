using UnityEngine;
using System;

/// <summary>
/// Touch observer of the GUI camera. Each frame it turns Input touches (or, with none, the left
/// mouse button as finger 0) into ObserverTouch objects, hit-tests a new touch against the
/// BoxColliders of the ObserverColliders, and reports down, move, up and cancel to the collider the
/// touch began on.
/// </summary>
[RequireComponent(typeof(Camera))]
public class DragObserver : MonoBehaviour {

	public const int MaxTouchCount = 5;

	/// <summary>
	/// While set, touches are ignored and those held are ended.
	/// </summary>
	public static bool BlockTouches;

	public static event Action InstanceLoaded;

	public static DragObserver Instance { get; private set; }

	public Camera Cam { get; private set; }

	/// <summary>
	/// Indexed by finger id; null where no finger is down.
	/// </summary>
	public ObserverTouch[] Touches { get; private set; }

	void Awake() {
		Instance = this;
		Cam = GetComponent<Camera>();
		Touches = new ObserverTouch[MaxTouchCount];
		if (InstanceLoaded != null)
			InstanceLoaded();
	}

	void OnDestroy() {
		if (Instance == this)
			Instance = null;
	}

	void Update() {
		if (BlockTouches) {
			EndAllTouches();
			return;
		}

		if (Input.touchCount > 0) {
			foreach (Touch touch in Input.touches) {
				if (touch.fingerId >= 0 && touch.fingerId < MaxTouchCount)
					HandleTouch(touch.fingerId, touch.phase, touch.position);
			}
		} else if (Input.GetMouseButtonDown(0)) {
			HandleTouch(0, TouchPhase.Began, Input.mousePosition);
		} else if (Input.GetMouseButton(0)) {
			HandleTouch(0, TouchPhase.Moved, Input.mousePosition);
		} else if (Input.GetMouseButtonUp(0)) {
			HandleTouch(0, TouchPhase.Ended, Input.mousePosition);
		}
	}

	/// <summary>
	/// Ends every held touch: a drag gets its end-move, and each collider a cancel, so no touch is
	/// left held and none counts as a tap.
	/// </summary>
	public void EndAllTouches() {
		for (int i = 0; i < Touches.Length; i++) {
			ObserverTouch touch = Touches[i];
			Touches[i] = null;
			if (touch != null && touch.touchCollider != null) {
				if (touch.isMoving)
					touch.touchCollider.OnEndMove(touch);
				touch.touchCollider.OnTouchCancel(touch);
			}
		}
	}

	void HandleTouch(int fingerId, TouchPhase phase, Vector3 screenPosition) {
		Vector3 worldPosition = Cam.ScreenToWorldPoint(screenPosition);
		ObserverTouch touch = Touches[fingerId];

		if (phase == TouchPhase.Began) {
			touch = new ObserverTouch();
			touch.fingerId = fingerId;
			touch.position = screenPosition;
			touch.worldPosition = worldPosition;
			touch.startWorldPosition = worldPosition;
			touch.touchCollider = HitTest(worldPosition);
			Touches[fingerId] = touch;
			if (touch.touchCollider != null)
				touch.touchCollider.OnTouchDown(touch);
			return;
		}

		if (touch == null)
			return;

		touch.deltaWorldPosition = worldPosition - touch.worldPosition;
		touch.position = screenPosition;
		touch.worldPosition = worldPosition;
		ObserverCollider observerCollider = touch.touchCollider;

		if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary) {
			if (observerCollider == null || touch.deltaWorldPosition == Vector3.zero)
				return;
			if (observerCollider.cancelOnExitCollider && !Contains(observerCollider, worldPosition)) {
				touch.touchCollider = null;
				observerCollider.OnTouchCancel(touch);
				return;
			}
			if (!touch.isMoving) {
				touch.isMoving = true;
				observerCollider.OnBeginMove(touch);
			}
			observerCollider.OnMoving(touch);
			return;
		}

		Touches[fingerId] = null;
		if (observerCollider == null)
			return;
		if (phase == TouchPhase.Canceled) {
			observerCollider.OnTouchCancel(touch);
			return;
		}
		// A drag ends before the release, so handlers know at touch-up that it was one.
		if (touch.isMoving)
			observerCollider.OnEndMove(touch);
		observerCollider.OnTouchUp(touch);
	}

	/// <summary>
	/// The observer collider under the point that is nearest to the camera, or null. One behind the
	/// camera is out of its view.
	/// </summary>
	ObserverCollider HitTest(Vector3 worldPosition) {
		ObserverCollider hit = null;
		float hitDistance = float.MaxValue;
		foreach (ObserverCollider observerCollider in FindObjectsOfType<ObserverCollider>()) {
			if (!Contains(observerCollider, worldPosition))
				continue;
			float distance = Vector3.Dot(observerCollider.GetComponent<BoxCollider>().bounds.center - Cam.transform.position, Cam.transform.forward);
			if (distance >= 0f && distance < hitDistance) {
				hit = observerCollider;
				hitDistance = distance;
			}
		}
		return hit;
	}

	/// <summary>
	/// Whether the enabled BoxCollider of the observer covers the point. The GUI camera looks along
	/// z, so only x and y are compared.
	/// </summary>
	bool Contains(ObserverCollider observerCollider, Vector3 worldPosition) {
		BoxCollider box = observerCollider.GetComponent<BoxCollider>();
		if (box == null || !box.enabled)
			return false;
		Bounds bounds = box.bounds;
		return worldPosition.x >= bounds.min.x && worldPosition.x <= bounds.max.x
			&& worldPosition.y >= bounds.min.y && worldPosition.y <= bounds.max.y;
	}
}
