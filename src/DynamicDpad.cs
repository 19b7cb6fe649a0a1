using UnityEngine;

/// <summary>
/// On-screen pad that appears where a finger lands inside screenArea (viewport units) on no GUI
/// collider. Axes is the finger's offset from that point, in radius pixels, clamped to length 1.
/// </summary>
public class DynamicDpad : MonoBehaviour {
	public Rect screenArea = new Rect(0f, 0f, 0.5f, 1f);
	public float radius = 50f;

	private ObserverTouch touch;
	private Vector3 center;

	public Vector2 Axes { get; private set; }

	public bool HasTouch {
		get { return touch != null; }
	}

	public bool HasNonZeroInput {
		get { return Axes != Vector2.zero; }
	}

	void Update() {
		ObserverTouch[] touches = DragObserver.Instance != null ? DragObserver.Instance.Touches : null;
		// A released finger leaves its slot, which DragObserver fills with a new touch on the next
		// press.
		if (touch != null && (touches == null || touches[touch.fingerId] != touch)) {
			touch = null;
		}
		if (touch == null && touches != null) {
			foreach (ObserverTouch candidate in touches) {
				if (candidate != null && candidate.touchCollider == null && screenArea.Contains(new Vector2(candidate.position.x / Screen.width, candidate.position.y / Screen.height))) {
					touch = candidate;
					center = candidate.position;
					break;
				}
			}
		}
		Axes = touch == null ? Vector2.zero : Vector2.ClampMagnitude((touch.position - center) / radius, 1f);
	}

	/// <summary>
	/// The pad centre in the GUI camera's world, at depth z.
	/// </summary>
	public Vector3 GetWorld(float z) {
		return ToWorld(center, z);
	}

	public Vector3 GetKnobWorld(float z) {
		return ToWorld(center + (Vector3)(Axes * radius), z);
	}

	Vector3 ToWorld(Vector3 screenPosition, float z) {
		Vector3 position = DragObserver.Instance.Cam.ScreenToWorldPoint(screenPosition);
		position.z = z;
		return position;
	}
}
