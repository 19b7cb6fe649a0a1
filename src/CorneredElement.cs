/*
 * Pins this object to a screen edge or corner through PlacementManager, measuring either its
 * collider bounds or the whole object's bounds from ParkingGame.Util. Placement runs in Start if a
 * camera exists, otherwise once when CameraLoaded fires, and is then reported through
 * ElementPlaced and WasPlaced.
 */
using UnityEngine;

public class CorneredElement : StoringMonoBehaviour
{
	public ScreenEdgePosition screenEdgePosition;
	public Vector2 margin;
	public bool placeByCollider;
	public bool ignoreObjectSize;
	public bool setLocalPosition;

	Bounds bounds;

	public event System.Action ElementPlaced;

	public bool WasPlaced { get; private set; }

	void Start()
	{
		if (PlacementManager.Instance.Cam != null)
		{
			PlaceOnEdge();
		}
		else
		{
			PlacementManager.Instance.CameraLoaded += HandleCameraLoaded;
		}
	}

	void OnDestroy()
	{
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
	}

	void CalculateBounds()
	{
		if (placeByCollider)
		{
			bounds = GetComponent<Collider>().bounds;
		}
		else
		{
			bounds = ParkingGame.Util.CalculateObjectBounds(this.gameObject);
		}
	}

	/// <summary>
	/// Unsubscribes before placing so that a later CameraLoaded does not move the element again.
	/// </summary>
	void HandleCameraLoaded()
	{
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
		PlaceOnEdge();
	}

	/// <summary>
	/// Places the element on the screen edge based on the edge and the object bounds
	/// </summary>
	public void PlaceOnEdge()
	{
		// Bounds are measured again on every call, so a repeated call uses the object's current
		// size.
		CalculateBounds();

		PlacementManager.Instance.SetScreenEdgePosition(screenEdgePosition, transform, bounds, margin, setLocalPosition);

		WasPlaced = true;

		OnElementPlaced();
	}

	void OnElementPlaced()
	{
		if(ElementPlaced != null)
		{
			ElementPlaced();
		}
	}
}
