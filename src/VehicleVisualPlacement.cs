/*
 * Builds the parking target from a single frame visual instead of tiles. Cab and trailer triggers
 * are scaled by placementColliderScale and tagged from the inspector, and there are an optional
 * pointer, stretchable area and down arrow. The root is laid out at the origin from GameManager's
 * VehicleSize, then moved to this object's pose and parented to it. The area and the down arrow
 * appear once every waypoint has been visited, and both are hidden whenever a level loads.
 */
using UnityEngine;
using ParkingGame.Waypoints;
using ParkingGame.Gameplay;

public class VehicleVisualPlacement : MonoBehaviour {
	[HideInInspector]
	public GameObject pointerArrow;
	public GameObject pointer;

	public FrameVisual frame;
	public WaypointVisual stretchableArea;
	public GameObject arrowDown;

	[HideInInspector]
	public GameObject cabOutline;
	[HideInInspector]
	public GameObject[] trailerOutlines;
	[HideInInspector]
	public GameObject vehiclePlacement;

	private WaypointVisual stretchableAreaInstance;

	/// <summary>
	/// If a tag is null or empty, CreatePlacementTrigger leaves that collider untagged.
	/// </summary>
	public string cabinTag = "TruckPlacement";
	public string trailerTag = "TrailerPlacement";

	/// <summary>
	/// Per-axis multiplier on the cab and trailer trigger sizes; centres stay unchanged. A value of
	/// (1,1,0.9) turns 2×3×4 into 2×3×3.6.
	/// </summary>
	public Vector3 placementColliderScale = Vector3.one;

	private float defaultOutlineWidth = 0.5f;
	
	// Use this for initialization
	void Awake () {
		// LevelLoaded gets two handlers: ResetVisuals hides the down arrow and HandleLevelLoaded
		// hides the area.
		GameManager.Instance.LevelLoaded += ResetVisuals;

		if (GameManager.Instance.Vehicle != null) {
			SetupPlacement();
		} else {
			GameManager.Instance.VehicleLoaded += SetupPlacement;
		}
		WaypointManager.Instance.WaypointVisited += HandleWaypointVisited;
		GameManager.Instance.LevelLoaded += HandleLevelLoaded;
	}

	private void OnDestroy() {
		if (GameManager.Instance != null) {
			GameManager.Instance.VehicleLoaded -= SetupPlacement;
			GameManager.Instance.LevelLoaded -= ResetVisuals;
		}

		if (WaypointManager.Instance != null)
			WaypointManager.Instance.WaypointVisited -= HandleWaypointVisited;

		if (GameManager.Instance != null)
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
	}

	private void HandleLevelLoaded() {
		if (stretchableAreaInstance != null) {
			stretchableAreaInstance.Enabled = false;
		}
	}
	
	private void HandleWaypointVisited(Waypoint waypoint, bool result) {
		// When arrowDown is unset, the stretchable area is never shown either.
		if (stretchableAreaInstance != null && WaypointManager.Instance.VisitedAll && arrowDown != null) {
			stretchableAreaInstance.Enabled = true;
			arrowDown.SetActive(true);
		}
	}

	private void ResetVisuals() {
		if (arrowDown != null) {
			arrowDown.SetActive(false);
		}
	}
	
	private void SetupPlacement() {
		GameManager.Instance.VehicleLoaded -= SetupPlacement;

		VehicleSize vehicleSize = GameManager.Instance.VehicleSize;
		
		//Create required components
		vehiclePlacement = new GameObject("VehiclePlacement");
		vehiclePlacement.transform.position = Vector3.zero;
		vehiclePlacement.transform.rotation = Quaternion.identity;
		
		cabOutline = new GameObject("CabOutline");
		cabOutline.transform.parent = vehiclePlacement.transform;
		
		trailerOutlines = null;
		if (GameManager.Instance.Trailers != null) {
			trailerOutlines = new GameObject[GameManager.Instance.Trailers.Length];
			for (int i = 0; i < trailerOutlines.Length; i++) {
				trailerOutlines[i] = new GameObject("TrailerOutline" + i.ToString("D2"));
				trailerOutlines[i].transform.parent = vehiclePlacement.transform;
				trailerOutlines[i].transform.localPosition = GameManager.Instance.Trailers[i].transform.localPosition;
			}
		}

		if (arrowDown != null) {
			// The prefab reference is replaced by its instance, so later SetActive calls act on
			// the copy under this transform.
			arrowDown = (GameObject)Instantiate(arrowDown);
			arrowDown.transform.parent = transform;
			arrowDown.transform.localPosition = Vector3.zero;
			arrowDown.SetActive(false);
		}

		cabOutline.transform.localPosition = GameManager.Instance.Vehicle.transform.localPosition;
		
		//Create optional visuals
		pointerArrow = CreatePointer(vehicleSize.totalBounds.center, vehiclePlacement.transform);

		CreateOutline(vehicleSize.totalBounds);

		if (stretchableArea != null) {
			stretchableAreaInstance = (WaypointVisual)Instantiate(stretchableArea);
			stretchableAreaInstance.transform.parent = vehiclePlacement.transform;
			stretchableAreaInstance.Size = vehicleSize.totalBounds.size + Vector3.one * defaultOutlineWidth * 2f;
			
			Vector3 position = vehiclePlacement.transform.InverseTransformPoint(vehicleSize.totalBounds.center);
			position.y = 0f;
			position = vehiclePlacement.transform.TransformPoint(position);
			stretchableAreaInstance.Position = position;
			stretchableAreaInstance.transform.localRotation = vehiclePlacement.transform.localRotation;
			stretchableAreaInstance.Enabled = false;
		}
		
		Vector3 cabinTempPos = cabOutline.transform.localPosition;
		cabinTempPos.y = 0f;
		cabOutline.transform.localPosition = cabinTempPos;

		Bounds collisionBounds = vehicleSize.cabBounds;
		// Only the size is scaled; the bounds centre keeps the trigger where the vehicle part
		// sits.
		collisionBounds.size = Vector3.Scale(vehicleSize.cabBounds.size, placementColliderScale);
		CreatePlacementTrigger(cabOutline, collisionBounds, cabinTag);
		
		if (trailerOutlines != null) {
			for (int i = 0; i < trailerOutlines.Length; i++) {
				// Each trailer group is flattened before its collider is made, for the same
				// centre-offset reason as the cab.
				cabinTempPos = trailerOutlines[i].transform.localPosition;
				cabinTempPos.y = 0f;
				trailerOutlines[i].transform.localPosition = cabinTempPos;
				
				collisionBounds = vehicleSize.trailersBounds[i];
				collisionBounds.size = Vector3.Scale(vehicleSize.trailersBounds[i].size, placementColliderScale);
				CreatePlacementTrigger(trailerOutlines[i], collisionBounds, trailerTag);
			}
		}
		
		// Colliders and pointer were placed relative to the root, so they follow it to this
		// object's pose.
		vehiclePlacement.transform.position = this.transform.position;
		vehiclePlacement.transform.rotation = this.transform.rotation;
		
		vehiclePlacement.transform.parent = this.transform;
		
		if (pointerArrow != null) {
			MoveArrow(new Vector3(pointerArrow.transform.localPosition.x, 0, pointerArrow.transform.localPosition.z - vehicleSize.totalBounds.extents.z * 0.8f),
				vehicleSize.totalBounds.size.z);
		}
	}

	private GameObject CreateOutline(Bounds bounds) {
		if (frame != null) {
			FrameVisual frameVisual = (FrameVisual)Instantiate(frame);
			frameVisual.transform.localRotation = Quaternion.identity;
			// The frame is 10% larger than the whole vehicle: 2×3×10 becomes 2.2×3.3×11.
			frameVisual.Size = bounds.size * 1.1f;
			frameVisual.name = "OutlineFrame";
			frameVisual.transform.localPosition = Vector3.zero;
			// The frame is set to this object's own pose and parented to it directly, outside the
			// VehiclePlacement root.
			frameVisual.transform.position = this.transform.position;
			frameVisual.transform.rotation = this.transform.rotation;
			frameVisual.transform.parent = this.transform;
			return frameVisual.gameObject;
		}
		return null;
	}

	private void CreatePlacementTrigger(GameObject outlineObject, Bounds outlineBounds, string outlineTag) {
		BoxCollider collider = outlineObject.AddComponent<BoxCollider>();
		
		collider.isTrigger = true;
		
		if (!string.IsNullOrEmpty(outlineTag)) {
			collider.tag = outlineTag;
		}
		
		collider.size = outlineBounds.size;
		// A world-to-local offset that holds only while the root is still at the origin with
		// identity rotation.
		collider.center = outlineBounds.center - outlineObject.transform.position;
	}
	
	private GameObject CreatePointer(Vector3 position, Transform outlineParent) {
		if (pointer != null) {
			GameObject pointerGO = (GameObject)Instantiate(pointer);
			pointerGO.transform.parent = outlineParent;
			position.y = 0;
			pointerGO.transform.position = position;
			return pointerGO;
		}
		// This branch runs only when pointer is null, so it returns null.
		return pointer;
	}
	
	private void MoveArrow(Vector3 startingPos, float boxSize) {
		pointerArrow.transform.localPosition = startingPos;
		Vector3 movePos =  new Vector3(startingPos.x, startingPos.y, startingPos.z + boxSize * 0.8f);
		// Repeats a 2-second pass in local space, jumping back to the start position each loop.
		iTween.MoveTo(pointerArrow, iTween.Hash("position", movePos, 
			"islocal", true,
			"time", 2f,
			"looptype", iTween.LoopType.loop
			));
	}
}
