/*
 * Builds the target parking spot for the loaded vehicle. The root object holds a cab group, one
 * group per trailer, a looping pointer arrow, flat outline tiles around the footprint, an optional
 * stretchable area, and trigger BoxColliders tagged TruckPlacement and TrailerPlacement, all sized
 * from GameManager's VehicleSize. Everything is laid out around the world origin, then the root is
 * moved to this object's pose and parented to it. Setup runs in Awake if the vehicle already
 * exists, otherwise once on VehicleLoaded. The stretchable area is hidden on level load and shown
 * once every waypoint has been visited.
 */
using UnityEngine;
using ParkingGame.Levels;
using ParkingGame.Waypoints;
using ParkingGame.Gameplay;

namespace ParkingGame
{
	public class VehiclePlacement : MonoBehaviour {
		[HideInInspector]
		public GameObject pointerArrow;

		public GameObject outlineTile;
		
		public GameObject pointer;

		public WaypointVisual stretchableArea;
		private WaypointVisual stretchableAreaInstance;

		/// <summary>
		/// Indices into Vector3 and Bounds components, so tiles follow the vehicle's width and
		/// length.
		/// </summary>
		private int axisSideways = 0; //X
		/// <summary>
		/// Tile thickness in world units. Tiles are pushed out by half of it so their inner edge
		/// touches the bounds: with cab extents.z = 2, the front tile centre sits at 2.25 and spans
		/// 2.0 to 2.5.
		/// </summary>
		private float defaultOutlineWidth = 0.5f;
		/// <summary>
		/// Gap between the cab and the trailer section, used in the trailer tile maths.
		/// </summary>
		private float trailerCabSpacing = 0.5f;
		private int axisForward = 2; //Z
		
		// Use this for initialization
		void Awake () {
			// Both GameManager.Instance and WaypointManager.Instance must already exist when Awake
			// runs.
			if (GameManager.Instance.Vehicle != null) {
				SetupPlacement();
			} else {
				GameManager.Instance.VehicleLoaded += SetupPlacement;
			}
			WaypointManager.Instance.WaypointVisited += HandleWaypointVisited;
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}

		private void OnDestroy() {
			if (GameManager.Instance != null)
				GameManager.Instance.VehicleLoaded -= SetupPlacement;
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
			if (stretchableAreaInstance != null && WaypointManager.Instance.VisitedAll) {
				stretchableAreaInstance.Enabled = true;
			}
		}
		
		private void SetupPlacement() {
			// Removes itself so setup runs once. This is harmless when it was called directly and
			// never subscribed.
			GameManager.Instance.VehicleLoaded -= SetupPlacement;

			GameObject parent = new GameObject("VehiclePlacement");
			// Building at the origin with identity rotation lets world-space bounds be used as
			// positions directly. The finished root is moved to this transform at the end.
			parent.transform.position = Vector3.zero;
			parent.transform.rotation = Quaternion.identity;
			
			GameObject outlineCabParent = new GameObject("CabOutline");
			outlineCabParent.transform.parent = parent.transform;
			
			GameObject[] outlineTrailersParents = null;
			if (GameManager.Instance.Trailers != null) {
				outlineTrailersParents = new GameObject[GameManager.Instance.Trailers.Length];
				for (int i = 0; i < outlineTrailersParents.Length; i++) {
					outlineTrailersParents[i] = new GameObject("TrailerOutline" + i.ToString("D2"));
					outlineTrailersParents[i].transform.parent = parent.transform;
					outlineTrailersParents[i].transform.localPosition = GameManager.Instance.Trailers[i].transform.localPosition;
				}
			}
			
			VehicleSize vehicleSize = GameManager.Instance.VehicleSize;
			
			outlineCabParent.transform.localPosition = GameManager.Instance.Vehicle.transform.localPosition;
			
			pointerArrow = CreatePointer(vehicleSize.totalBounds.center, parent.transform);

			//bounds + len * Vector3.Forward/Left/Right/Back + defaultOutlineWidth / 2f
			CreateOutlineTile(vehicleSize.cabBounds.center + Vector3.forward * (vehicleSize.cabBounds.extents[axisForward] + defaultOutlineWidth / 2f), vehicleSize.cabBounds.size[axisSideways] + defaultOutlineWidth * 2f, defaultOutlineWidth, outlineCabParent.transform, "CabinFront");
			// Side tiles sit at the total half-width, so the cab sides line up with the widest
			// part of the whole vehicle, while their length is the cab length only.
			CreateOutlineTile(vehicleSize.cabBounds.center + Vector3.left * (vehicleSize.totalBounds.extents[axisSideways] + defaultOutlineWidth / 2f), defaultOutlineWidth, vehicleSize.cabBounds.size[axisForward], outlineCabParent.transform, "CabinLeft");
			CreateOutlineTile(vehicleSize.cabBounds.center + Vector3.right * (vehicleSize.totalBounds.extents[axisSideways] + defaultOutlineWidth / 2f), defaultOutlineWidth, vehicleSize.cabBounds.size[axisForward], outlineCabParent.transform, "CabinRight");

			if (stretchableArea != null) {
				stretchableAreaInstance = (WaypointVisual)Instantiate(stretchableArea);
				stretchableAreaInstance.transform.parent = parent.transform;
				// The area covers the whole vehicle plus one outline width on every side: total
				// size 2.5×3×8 gives 3.5×4×9.
				stretchableAreaInstance.Size = vehicleSize.totalBounds.size + Vector3.one * defaultOutlineWidth * 2f;

				// The centre is converted to root space, dropped to y = 0, and converted back,
				// which lays the area on the root's ground plane.
				Vector3 position = parent.transform.InverseTransformPoint(vehicleSize.totalBounds.center);
				position.y = 0f;
				position = parent.transform.TransformPoint(position);
				stretchableAreaInstance.Position = position;
				stretchableAreaInstance.transform.localRotation = parent.transform.localRotation;
				// The area stays hidden until HandleWaypointVisited sees every waypoint visited.
				stretchableAreaInstance.Enabled = false;
			}
			
			if (GameManager.Instance.Trailers != null) {
				// Length of the trailer section: total 12, cab 4 and spacing 0.5 give 12 - 4 -
				// 0.25 = 7.75.
				float cabZDist = vehicleSize.totalBounds.size[axisForward] - vehicleSize.cabBounds.size[axisForward] - trailerCabSpacing / 2f;

				// The trailer centre moves back from the total centre by 6 - 3.875 + 0.5 = 2.625
				// for the numbers above.
				Vector3 trailerCenter = vehicleSize.totalBounds.center + Vector3.back * (vehicleSize.totalBounds.extents[axisForward] - cabZDist / 2f + trailerCabSpacing);
				// All trailer tiles go under the first trailer group, so Trailers must hold at
				// least one entry here.
				CreateOutlineTile(trailerCenter + Vector3.left * (vehicleSize.totalBounds.extents[axisSideways] + defaultOutlineWidth / 2f), defaultOutlineWidth, cabZDist, outlineTrailersParents[0].transform, "TrailerLeft");
				CreateOutlineTile(trailerCenter + Vector3.right * (vehicleSize.totalBounds.extents[axisSideways] + defaultOutlineWidth / 2f), defaultOutlineWidth, cabZDist, outlineTrailersParents[0].transform, "TrailerRight");
				// The back tile spans the full width plus both corner overlaps, just behind the
				// rear of the total bounds.
				CreateOutlineTile(vehicleSize.totalBounds.center + Vector3.back * (vehicleSize.totalBounds.extents[axisForward] + defaultOutlineWidth / 2f), vehicleSize.totalBounds.size[axisSideways] + defaultOutlineWidth * 2f, defaultOutlineWidth, outlineTrailersParents[0].transform, "TrailerBack");
			}
			else {
				// Without trailers, the back tile closes the outline right behind the cab.
				CreateOutlineTile(vehicleSize.cabBounds.center + Vector3.back * (vehicleSize.cabBounds.extents[axisForward] + defaultOutlineWidth / 2f), vehicleSize.totalBounds.size[axisSideways] + defaultOutlineWidth * 2f, defaultOutlineWidth, outlineCabParent.transform, "CabinBack");
			}
			
			// Groups are flattened before their colliders are made. CreatePlacementTrigger
			// subtracts the group position from the bounds centre, so this order keeps each
			// collider at the bounds height.
			Vector3 cabinTempPos = outlineCabParent.transform.localPosition;
			cabinTempPos.y = 0f;
			outlineCabParent.transform.localPosition = cabinTempPos;
			
			CreatePlacementTrigger(outlineCabParent, vehicleSize.cabBounds, "TruckPlacement");

			if (outlineTrailersParents != null) {
				for (int i = 0; i < outlineTrailersParents.Length; i++) {
					Vector3 trTempPos = outlineTrailersParents[i].transform.localPosition;
					trTempPos.y = 0f;
					outlineTrailersParents[i].transform.localPosition = trTempPos;
				}
			}
			
			if (outlineTrailersParents != null) {
				// Trailers.Length equals the group count here, and trailersBounds must have at
				// least as many entries.
				for (int i = 0; i < GameManager.Instance.Trailers.Length; i++) {
					CreatePlacementTrigger(outlineTrailersParents[i], vehicleSize.trailersBounds[i], "TrailerPlacement");
				}
			}
			
			// Tiles, colliders and the pointer were placed relative to the root, so they all
			// follow it to this object's position and rotation.
			parent.transform.position = this.transform.position;
			parent.transform.rotation = this.transform.rotation;
			
			parent.transform.parent = this.transform;
			
			// The arrow starts 80% of the half-length behind the centre and then travels 80% of
			// the full length. For a length of 10 it moves from z - 4 to z + 4.
			MoveArrow(new Vector3(pointerArrow.transform.localPosition.x, 0, pointerArrow.transform.localPosition.z - vehicleSize.totalBounds.extents.z * 0.8f),
				vehicleSize.totalBounds.size.z);
		}
		
		private Transform GetLevelElementRoot(Transform child) {
			if (child.parent == null)
				return null;
				
			LevelElement levelElement = child.parent.gameObject.GetComponent<LevelElement>();
			if (levelElement != null) {
				return child.parent;
			} else {
				return GetLevelElementRoot(child.parent);
			}
		}
		
		private void CreatePlacementTrigger(GameObject outlineObject, Bounds outlineBounds, string outlineTag) {
			BoxCollider collider = outlineObject.AddComponent<BoxCollider>();
			
			collider.isTrigger = true;
			collider.tag = outlineTag;
			
			collider.size = outlineBounds.size;
			// Subtracting the world position gives a local centre only because the root is still
			// at the origin with identity rotation and unit scale when this runs.
			collider.center = outlineBounds.center - outlineObject.transform.position;
		}
		
		private void CreateOutlineTile(Vector3 position, float width, float heigth, Transform outlineParent, string name) {
			GameObject obj = (GameObject)Instantiate(outlineTile);
			obj.name = name;
			
			obj.transform.parent = outlineParent;
			
			Vector3 scale = Vector3.one;
			// Scale comes from the prefab's measured size so the tile ends up exactly width by
			// heigth in X and Z. A 1×1 prefab with width 0.5 gets scale.x = 0.5, while Y stays 1.
			Bounds currentBounds = Util.CalculateObjectBounds(obj);
			scale = new Vector3(width / currentBounds.size.x, 1f, heigth / currentBounds.size.z);
			
			obj.transform.position = position;
			obj.transform.localScale = scale;
			
			// After the tile is placed at the world position, its local height is zeroed so it
			// lies on the group's plane.
			Vector3 temp = obj.transform.localPosition;
			temp.y = 0;
			obj.transform.localPosition = temp;
		}
		
		private GameObject CreatePointer(Vector3 position, Transform outlineParent) {
			GameObject obj = (GameObject)Instantiate(pointer);
			
			obj.transform.parent = outlineParent;
			
			// The pointer is flattened to ground level before it is placed.
			position.y = 0;
			
			obj.transform.position = position;
			return obj;
		}
		
		private void MoveArrow(Vector3 startingPos, float boxSize) {
			pointerArrow.transform.localPosition = startingPos;
			Vector3 movePos =  new Vector3(startingPos.x, startingPos.y, startingPos.z + boxSize * 0.8f);
			// The tween runs in local space for 2 seconds per pass, and the loop type restarts it
			// from the start position each time.
			iTween.MoveTo(pointerArrow, iTween.Hash("position", movePos, 
				"islocal", true,
				"time", 2f,
				"looptype", iTween.LoopType.loop
			));
		}
	}
}
