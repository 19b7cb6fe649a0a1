/*
 * Guides the player's vehicle to a chosen destination over the traffic road graph. SetTargetPoint
 * records the destination and its group, then a throttled Update uses the quadtree built on
 * VehicleLoaded to find the road segment under the vehicle. When that segment changes, PathUpdate
 * runs one frame later. It commits the segment and assigns StartGroup, whose setter searches group
 * connections and rebuilds path and PathPoints. From those it lays out arrow data and a map
 * polyline, then raises onPatchChanged. Each frame DrawPathOnRoad places pooled arrows ahead of
 * the vehicle, while ArrowsEffect walks a highlight along them and ColorFade animates the shared
 * lit materials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	public class TrafficGPS : MonoBehaviour
	{
		private static TrafficGPS _instance;

		/// <summary>
		/// Raised when PathUpdate finishes and when a recomputed route finds no way to the target;
		/// listeners read path, pathLenghts and pathPointsPositions.
		/// </summary>
		public System.Action onPatchChanged;

		/// <summary>
		/// When set, PathUpdate also fills pathPointsPositions for the map.
		/// </summary>
		public bool useMap;
		
		/// <summary>
		/// Makes GetPathToTarget stop the first time it takes the target group from the open set,
		/// instead of draining the queue looking for a cheaper arrival.
		/// </summary>
		public bool firstMatchEnds;
	
		/// <summary>
		/// Enables side-line handling: side lines become extra search nodes at one more cost unit,
		/// the start may move to a side line, and lane changes shorten groups in ReconstructPath
		/// and in the map polyline.
		/// </summary>
		public bool useTrafficPoints;

		/// <summary>
		/// Committed end point of the vehicle's segment, paired with ClosestPoint; only PathUpdate
		/// sets it.
		/// </summary>
		private TrafficPointData _closestNextPoint;

		/// <summary>
		/// Group holding TargetPoint, looked up by its groupId in SetTargetPoint; GetPathToTarget
		/// searches for it.
		/// </summary>
		public TrafficLineGroup _targetGroup;
		
		public GPSMarker destinationTargetMinimap;
		
		public GPSMarker destinationTargetMap;

		/// <summary>
		/// Counts only frames in which Update gets past its early return, so the search rate is
		/// measured in those frames.
		/// </summary>
		private int _currentFrame;
		
		/// <summary>
		/// Backing field for StartGroup; setting it to null makes the next StartGroup assignment
		/// recompute the route.
		/// </summary>
		private TrafficLineGroup _startGroup;

		public GameObject arrowPrefab;

		public Material defaultArrowMaterial;
		
		/// <summary>
		/// Lit arrow materials whose colours ColorFade animates: Midlight arrows use this one and
		/// MidlightAfter arrows use the next.
		/// </summary>
		public Material lightArrowMaterial;
		
		public Material lightArrowMaterial2;
		
		public Material highlightArrowMaterial;

		/// <summary>
		/// Read from the default and highlight materials in Awake; ColorFade lerps between these
		/// two colours.
		/// </summary>
		private Color baseArrowColor;
		
		private Color highlightArrowColor;

		/// <summary>
		/// Holds gpsArrowPoosSize arrow instances; _arrowPoolRenderers keeps, at the same index,
		/// the renderer of each instance's first child.
		/// </summary>
		private List<Transform> _arrowPool = new List<Transform>();
		
		private List<Renderer> _arrowPoolRenderers = new List<Renderer>();

		public TrafficQuadTree trafficQuadTree;

		/// <summary>
		/// Arrow layout along the route, sized MaxSinlePathPoints on level load; only the first
		/// _currentPathArrowCount entries are current.
		/// </summary>
		public GPSArrowData[] pathArrowsPositions;
		private int _currentPathArrowCount;

		/// <summary>
		/// Cleared on level load; while true, FindClosestTrafficPointsToPlayer accepts only
		/// segments lying in the first two groups of the path.
		/// </summary>
		public bool isPlayerOnCrossroad;

		/// <summary>
		/// Set when the vehicle faces against its newly found segment; that change then does not
		/// trigger a route update.
		/// </summary>
		public bool isPlayerDrivingUpstream;

		#region Public members

		public Camera minimapCamera;

		public bool drawPath = true;

		/// <summary>
		/// Half the edge of the cube searched around the vehicle; Awake bakes it into
		/// _searchBounds, so changing it later has no effect.
		/// </summary>
		public float closestPointSearchDistance = 50;

		/// <summary>
		/// Update searches on every Nth counted frame; e.g. 3 gives frames 0, 3, 6.
		/// </summary>
		public int updatePlayerPositionRate = 3;

		/// <summary>
		/// Number of arrows created in Awake, and the most that DrawPathOnRoad can show at once.
		/// </summary>
		public int gpsArrowPoosSize = 10;

		public float distanceBetweenArrows = 1;

		/// <summary>
		/// Route groups ordered from start to target, filled by ReconstructPath.
		/// </summary>
		public List<TrafficLineGroup> path = new List<TrafficLineGroup>();

		/// <summary>
		/// One entry per path group: the int value of the Direction of the connection into the next
		/// group, and Straight for the last group.
		/// </summary>
		public List<int> pathDirections = new List<int>();

		/// <summary>
		/// Remaining length per path group: the first entry counts only what lies ahead of the
		/// vehicle, middle entries are full lineDistance, and the last runs up to the target point.
		/// </summary>
		public List<float> pathLenghts = new List<float>();

		public List<Vector3> pathPointsPositions = new List<Vector3>();

		#endregion

		#region SharedMemory

		/// <summary>
		/// Fixed-size cube for the player search; only its centre moves.
		/// </summary>
		private Bounds _searchBounds;
		
		/// <summary>
		/// Separate cube for FindClosestTrafficPoint, so its variable size never disturbs
		/// _searchBounds.
		/// </summary>
		private Bounds _targetSearchBounds;

		/// <summary>
		/// Query buffer shared by both searches; each one clears it first.
		/// </summary>
		private List<TrafficPointData> _result = new List<TrafficPointData>();

		/// <summary>
		/// Set once the quadtree exists; Update does nothing before that.
		/// </summary>
		private bool _initialized;

		/// <summary>
		/// The exact destination as a point with ids -1. GetPathArrowPositions stops on it, and its
		/// position ends the map polyline.
		/// </summary>
		private TrafficPointData _currentTarget = new TrafficPointData();

		/// <summary>
		/// Candidate segment from the latest FindClosestTrafficPoints call; PathUpdate copies it
		/// into ClosestPoint and _closestNextPoint.
		/// </summary>
		private TrafficPointData _tmpClosestPoint;

		private TrafficPointData _tmpClosestNextPoint;

		/// <summary>
		/// Search state reused by every GetPathToTarget call and cleared at its start.
		/// </summary>
		private PriorityQueue _openSet = new PriorityQueue();

		private List<TrafficLineGroup> _closedSet = new List<TrafficLineGroup>();

		/// <summary>
		/// Index of the highlighted entry in pathArrowsPositions; the entries just before and after
		/// it get the two lit states.
		/// </summary>
		private int _currentHighlightArrow;

		/// <summary>
		/// Index of the first arrow ahead of the vehicle, written by both ArrowsEffect and
		/// DrawPathOnRoad; ArrowsEffect shows arrow i plus this value in pool slot i.
		/// </summary>
		private int _arrowsOffsetToData;
		
		#endregion

		/// <summary>
		/// Uses FindObjectOfType on first access, so it returns null when no instance is in the
		/// scene.
		/// </summary>
		public static TrafficGPS Instance
		{
			get
			{
				if (_instance == null)
					_instance = FindObjectOfType<TrafficGPS>();
				return _instance;
			}
		}
	
	
		/// <summary>
		/// True from a detected segment change until PathUpdate ends; Update skips all work in that
		/// time.
		/// </summary>
		public bool IsUpdating { get; set; }

		public TrafficPointData ClosestPoint { get; set; }

		/// <summary>
		/// Fraction of the current segment already driven, from 0 to 1, set by Update.
		/// </summary>
		public float TimeOnCurve { get; set; }

		public Vector3 ClosestPositionOnRoad { get; set; }

		public TrafficPointData TargetPoint { get; set; }

		/// <summary>
		/// Size given to pathArrowsPositions on level load, so it must be set before VehicleLoaded
		/// fires.
		/// </summary>
		public int MaxSinlePathPoints { get; set; }

		public TrafficLineGroup StartGroup
		{
			get { return _startGroup; }
			// Recomputes only when there is no start yet, when the new group is neither the old
			// start nor its neighbour, or when it is the target group or the target's neighbour
			// while the vehicle is past the target point. Otherwise the assignment is ignored and
			// _startGroup keeps its old value.
			set
			{
				var isStartNeigbour = TrafficUtils.IsNeighbor(value, _startGroup);
				var isTagetNeigbour = TrafficUtils.IsNeighbor(value, _targetGroup);
				
				if (_startGroup == null || (_startGroup != value && !isStartNeigbour) || 
				    ((value == _targetGroup || isTagetNeigbour) && 
				    ClosestPoint != null && TargetPoint != null && ClosestPoint.pointId > TargetPoint.pointId))
				{
					// The old route is dropped even when no new search can run; in that case
					// _startGroup also stays unchanged.
					path.Clear();
					PathPoints.Clear();
					
					if (_targetGroup != null && value != null)
					{
						_startGroup = value;
						var bestPath = GetPathToTarget(value);

						// Each later search overwrites AStarParent, so the chain found so far is
						// moved into FinalAStarParent first; ReconstructPath follows that field.
						if (useTrafficPoints)
						{
							var bestCost = bestPath != null ? bestPath.AStarCost : float.PositiveInfinity;
							var node = bestPath;
							var first = true;
							while (node != null)
							{
								// Stops if the parent chain leads back to the target group, which
								// happens when the route loops through the start group to reach a
								// target behind the vehicle.
								if (!first && node == bestPath) break;

								node.FinalAStarParent = node.AStarParent;
								node.AStarParent = null;
								node = node.FinalAStarParent;
								first = false;
							}
						
							// Each side line of the start is tried at one extra cost unit; a
							// cheaper result replaces the route and its side line becomes the
							// start group.
							for (int i = 0; i < value.SideLines.Count; i++)
							{
								var pl = GetPathToTarget(value.SideLines[i], 1);
								if (pl != null && bestCost > pl.AStarCost)
								{
									bestCost = pl.AStarCost;
									node = pl;
									bestPath = pl;

									first = true;
									while (node != null)
									{
										if (!first && node == bestPath) break;

										node.FinalAStarParent = node.AStarParent;
										node.AStarParent = null;
										node = node.FinalAStarParent;
										first = false;
									}
								
									_startGroup = value.SideLines[i];
								}
							}
						}
						
						// ReconstructPath consumes the FinalAStarParent chain and fills path,
						// PathPoints and the length lists.
						if (bestPath != null)
						{
							ReconstructPath(bestPath);
							return;
						}
						else
						{
							// No route: the map line is emptied and listeners are notified.
							pathPointsPositions.Clear();

							if (onPatchChanged != null)
								onPatchChanged();
						}
					}
				}
			}
		}

		public List<TrafficPointData> TrafficGPSPointsData { get; set; }

		public List<TrafficPointData> PathPoints { get; set; }


		public GPSMiniMap Minimap { get; set; }

		/// <summary>
		/// Both arrow materials need a _Color property. The pool is built once here, while the
		/// quadtree waits for VehicleLoaded.
		/// </summary>
		private void Awake()
		{
			baseArrowColor = defaultArrowMaterial.GetColor("_Color");
			highlightArrowColor = highlightArrowMaterial.GetColor("_Color");
			
			TrafficGPSPointsData = new List<TrafficPointData>();
			PathPoints = new List<TrafficPointData>();

			CreateArrowsPool();

			_searchBounds = new Bounds();
			// Bounds.size is the full edge, so doubling gives a half-extent of
			// closestPointSearchDistance; e.g. 50 searches 50 units each way.
			_searchBounds.size = new Vector3(closestPointSearchDistance, closestPointSearchDistance, closestPointSearchDistance) * 2f;
			
			_targetSearchBounds = new Bounds();
			
			GameManager.Instance.VehicleLoaded += HandleLevelLoaded;
		}

		/// <summary>
		/// Resets route state for a new vehicle and rebuilds what depends on TrafficGPSPointsData,
		/// which must already be filled.
		/// </summary>
		private void HandleLevelLoaded()
		{
			path.Clear();
			PathPoints.Clear();
			
			isPlayerOnCrossroad = false;
			
			// Stops PathUpdate, ArrowsEffect and any fade left from the previous vehicle before
			// the arrow effect restarts.
			StopAllCoroutines();

			if (GameManager.Instance.Vehicle != null && GameManager.Instance.Vehicle.GetComponent<GPSPlayerCar>() == null)
			{
				GameManager.Instance.Vehicle.gameObject.AddComponent<GPSPlayerCar>();
			}
			
			pathArrowsPositions = new GPSArrowData[MaxSinlePathPoints];
			BuildTrafficQuadTree();
			StartCoroutine(ArrowsEffect());
		}

		private void OnDestroy()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;
			}
		}

		/// <summary>
		/// Renderers start disabled; DrawPathOnRoad enables only the ones it positions.
		/// </summary>
		private void CreateArrowsPool()
		{
			for (int i = 0; i < gpsArrowPoosSize; i++)
			{
				var go = Instantiate(arrowPrefab);
				_arrowPool.Add(go.transform);
				go.transform.parent = transform;

				var rend = go.transform.GetChild(0).GetComponent<Renderer>();
				rend.enabled = false;
				_arrowPoolRenderers.Add(rend);
			}
		}

		/// <summary>
		/// Grows a box from the first point to cover every point, so the quadtree holds them all;
		/// with no points it is a 0.1-unit box at the origin.
		/// </summary>
		private void BuildTrafficQuadTree()
		{
			var b = new Bounds();
			b.center = TrafficGPSPointsData.Count > 0 ? TrafficGPSPointsData[0].cachedGlobalPosition : Vector3.zero;
			
			for (int i = 0; i < TrafficGPSPointsData.Count; i++)
			{
				b.Encapsulate(TrafficGPSPointsData[i].cachedGlobalPosition);
			}
			
			// Bounds.Expand adds to the full size, which gives 0.05 of margin on each side.
			b.Expand(0.1f);
			trafficQuadTree = new TrafficQuadTree(b);
			
			for (int i = 0; i < TrafficGPSPointsData.Count; i++)
			{
				trafficQuadTree.Insert(TrafficGPSPointsData[i]);
			}
			
			_initialized = true;
		}
		
		/// <summary>
		/// Returns the point nearest to position inside an axis-aligned cube with half-extent
		/// maxSearchDistance. It returns null when the tree is missing or the cube holds no point;
		/// the cube's corners reach further than maxSearchDistance.
		/// </summary>
		public TrafficPointData FindClosestTrafficPoint(Vector3 position, float maxSearchDistance)
		{
			if (trafficQuadTree == null)
				return null;

			_targetSearchBounds.center = position;
			_targetSearchBounds.size = Vector3.one*2 * maxSearchDistance;
			_result.Clear();
			trafficQuadTree.QueryRange(_targetSearchBounds, ref _result);

			TrafficPointData closestPoint = null;
			float minDistance = float.PositiveInfinity;
			for (int i = 0; i < _result.Count; i++)
			{
				var v = _result[i].cachedGlobalPosition - position;
				var dist = v.sqrMagnitude;
				if (dist < minDistance)
				{
					minDistance = dist;
					closestPoint = _result[i];
				}
			}

			return closestPoint;
		}

		/// <summary>
		/// The nearest traffic point becomes TargetPoint, while position is kept separately as the
		/// route's final point.
		/// </summary>
		public void SetTargetPoint(TrafficPointData point, Vector3 position)
		{
			// A target with no traffic point near it leaves the route as it was.
			if (point == null)
				return;

			TargetPoint = point;

			_currentTarget.groupId = -1;
			_currentTarget.pointId = -1;
			_currentTarget.cachedGlobalPosition = position;
			// This point's transitionLength is the last leg, from the traffic point to the exact
			// destination.
			_currentTarget.transitionLength = Vector3.Distance(position, point.cachedGlobalPosition);
			_currentTarget.transitionType = TransitionType.Line;

			// point is non-null here, so the else branch runs only when there is no TrafficManager
			// instance.
			if (TargetPoint != null && TrafficManager.Instance != null)
			{
				_targetGroup = TrafficManager.Instance.trafficGroups[TargetPoint.groupId];
				
				if (destinationTargetMinimap != null)
				{
					destinationTargetMinimap.gameObject.SetActive(true);
					destinationTargetMinimap.SetTargetPosition(position);
				}

				if (destinationTargetMap != null)
				{
					destinationTargetMap.gameObject.SetActive(true);
					destinationTargetMap.SetTargetPosition(position);
				}

				// Clearing the start group makes the next StartGroup assignment recompute, and
				// forceNew schedules PathUpdate even if the vehicle hasn't moved.
				_startGroup = null;
				FindClosestTrafficPointsToPlayer(true);
			}
			else
			{
				if (destinationTargetMinimap != null) destinationTargetMinimap.gameObject.SetActive(false);
				if (destinationTargetMap != null) destinationTargetMap.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Finds the vehicle's segment and schedules PathUpdate when it should change. With
		/// forceNew it schedules PathUpdate unless one of the later steps below cancels it.
		/// </summary>
		private void FindClosestTrafficPointsToPlayer(bool forceNew = false)
		{
			if (GameManager.Instance.Vehicle == null)
				return;
			
			var isNew = forceNew;
			FindClosestTrafficPoints(GameManager.Instance.Vehicle.transform.position, true);

			if (_tmpClosestPoint != null && _tmpClosestNextPoint != null)
			{
				// On a crossroad only candidates inside path[0], from path[0] into path[1], or
				// inside path[1] are accepted, so a crossing lane of another route can't capture
				// the vehicle.
				if (!isPlayerOnCrossroad ||
				    path == null ||
				    path.Count == 0 ||
				    (path.Count > 0 &&
				     _tmpClosestPoint.groupId == path[0].GroupId &&
				     (_tmpClosestNextPoint.groupId == path[0].GroupId ||
				      (path.Count > 1 &&
				       _tmpClosestNextPoint.groupId == path[1].GroupId)))
				    ||
				    (path.Count > 1 &&
				     _tmpClosestPoint.groupId == path[1].GroupId &&
				     _tmpClosestNextPoint.groupId == path[1].GroupId))
				{
					// When both the old and the new segment are connections between groups,
					// nothing changes; this return also skips a forced update.
					if (ClosestPoint != null && _closestNextPoint != null &&
					    ClosestPoint.groupId != _closestNextPoint.groupId &&
					    _tmpClosestPoint.groupId != _tmpClosestNextPoint.groupId)
					{
						return;
					}

					if (ClosestPoint == null || _tmpClosestPoint != ClosestPoint)
					{
						// A dot below -0.1 means the vehicle faces more than about 96 degrees away
						// from the segment direction; driving straight back gives -1.
						isPlayerDrivingUpstream = Vector3.Dot(
							                          (_tmpClosestNextPoint.cachedGlobalPosition -
							                           _tmpClosestPoint.cachedGlobalPosition).normalized,
							                          GameManager.Instance.Vehicle.transform.forward) < -0.1f;
						
						// Driving upstream neither blocks Update nor schedules an update, and it
						// overrides forceNew.
						IsUpdating = !isPlayerDrivingUpstream;
						isNew = !isPlayerDrivingUpstream;
					}
				}
			}

			if (isNew)
			{
				// The string overloads pair up, so only a PathUpdate started by name is stopped
				// and restarted.
				StopCoroutine("PathUpdate");
				StartCoroutine("PathUpdate");
			}
		}

		/// <summary>
		/// Waits one frame, then commits the candidate segment. StartGroup is assigned before the
		/// arrow and map steps because both read path and PathPoints.
		/// </summary>
		IEnumerator PathUpdate()
		{
			yield return null;

			ClosestPoint = _tmpClosestPoint;
			_closestNextPoint = _tmpClosestNextPoint;

			// Goes through the StartGroup setter and may rebuild the route.
			StartGroup = ClosestPoint == null ? null : TrafficManager.Instance.trafficGroups[ClosestPoint.groupId];


			if (drawPath)
			{
				GetPathArrowPositions();
			}

			IsUpdating = false;

			if (useMap)
			{
				GetPathPointsPositions();
			} 
			
			

			if (onPatchChanged != null)
				onPatchChanged();
		}

		/// <summary>
		/// Among segments touching any point inside the fixed search cube, finds the one nearest to
		/// position. It stores the segment's ends in the tmp fields and returns its start point, or
		/// null.
		/// </summary>
		public TrafficPointData FindClosestTrafficPoints(Vector3 position, bool checkForLineWidth)
		{
			_tmpClosestPoint = null;
			_tmpClosestNextPoint = null;

			if (trafficQuadTree == null)
				return null;

			_searchBounds.center = position;
			_result.Clear();
			trafficQuadTree.QueryRange(_searchBounds, ref _result);

			// The starting limit is 100000 squared, about 316 units; farther segments are ignored.
			float minSqrDist = 100000;
			TrafficLineGroup g = null;
			for (int i = 0; i < _result.Count; i++)
			{
				g = TrafficManager.Instance.trafficGroups[_result[i].groupId];
				
				if (_result[i].pointId < g.points.Count - 1)
				{
					minSqrDist = CheckSection(g, 
							_result[i], g.points[_result[i].pointId + 1], _searchBounds.center, minSqrDist,
							checkForLineWidth);
				}
				else if (_result[i].pointId == g.points.Count - 1)
				{
					// The last point tests the connections to each next group's first point; once
					// the route has two or more groups, only the connection from path[0] to
					// path[1] counts.
					for (int j = 0; j < g.NextGroups.Count; j++)
					{
						if (path.Count < 2 || (path[0] == g && path[1] == g.NextGroups[j].group))
						{
							minSqrDist = CheckSection(g, 
								_result[i], g.NextGroups[j].group.points[0], _searchBounds.center, minSqrDist,
								checkForLineWidth, g.NextGroups[j]);
						}
					}
				}

				// Each point after the first also tests the segment from its predecessor, so both
				// sides of a found point are considered.
				if (_result[i].pointId > 0)
				{
					minSqrDist = CheckSection(g, 
							g.points[_result[i].pointId - 1], _result[i], _searchBounds.center, minSqrDist,
							checkForLineWidth);
				}
			}

			return _tmpClosestPoint;
		}

		/// <summary>
		/// Accepts a segment only when target projects between its ends. It keeps the segment when
		/// the squared perpendicular distance beats min and, if asked, fits the lane width, then
		/// returns the possibly lowered min.
		/// </summary>
		private float CheckSection(TrafficLineGroup group, 
			TrafficPointData p1, TrafficPointData p2, Vector3 target, float min,
			bool checkForLineWidth, GroupConnection connection = null)
		{
			var pDir = (p2.cachedGlobalPosition - p1.cachedGlobalPosition).normalized;
			var targetDir = target - p1.cachedGlobalPosition;
	
			var pDirRev = (p1.cachedGlobalPosition - p2.cachedGlobalPosition).normalized;
			var targetDirRev = target - p2.cachedGlobalPosition;
			targetDirRev.Normalize();
			
			// Both dots being non-negative means the angle toward target is at most 90 degrees at
			// p1 and at p2.
			if (Vector3.Dot(pDir, targetDir.normalized) >= 0 &&
			    Vector3.Dot(pDirRev, targetDirRev) >= 0)
			{
				var distance = float.PositiveInfinity;
				// Squared length of the part of p1 - target that is perpendicular to the segment;
				// e.g. p1 (0,0,0), p2 (10,0,0) and target (4,0,2) give (0,0,-2), so 4.
				distance = (-1f * targetDir - Vector3.Dot((-1f * targetDir), pDir) * pDir).sqrMagnitude;
				
				if (distance < min)
				{
					// The width limit is w squared plus w; lineWidth 3 gives 12, about 3.46 units
					// off the line.
					if (!checkForLineWidth || 
					     (checkForLineWidth && distance <=
					      group.lineWidth * group.lineWidth + group.lineWidth))
					{
					    min = distance;

						_tmpClosestPoint = p1;
						_tmpClosestNextPoint = p2;
					}
				}
			}

			return min;
		}

		/// <summary>
		/// Editor markers: red for the projected road position, white for ClosestPoint, green for
		/// the next point, magenta for the target.
		/// </summary>
		private void OnDrawGizmos()
		{
			TrafficUtils.DrawGLCube(ClosestPositionOnRoad, 3, Color.red);
			if (ClosestPoint != null)
				TrafficUtils.DrawGLCube(ClosestPoint.cachedGlobalPosition, 2, Color.white);
		
			if (_closestNextPoint != null)
				TrafficUtils.DrawGLCube(_closestNextPoint.cachedGlobalPosition, 2, Color.green);

			if (TargetPoint != null)
				TrafficUtils.DrawGLCube(TargetPoint.cachedGlobalPosition, 2, Color.magenta);
		}

		/// <summary>
		/// Checks its guard only once, when it starts: with an empty arrow array or no start group
		/// it ends after a frame, and nothing here starts it again before the next VehicleLoaded.
		/// It needs ClosestPoint set whenever StartGroup is.
		/// </summary>
		IEnumerator ArrowsEffect()
		{
			if (pathArrowsPositions.Length == 0 || StartGroup == null)
			{
				yield return null;

				yield break;
			}
			
			while (true)
			{
				if (StartGroup != null)
				{
					// Clears the states of the old highlight and its two neighbours, then moves
					// the highlight one arrow on.
					if (_currentHighlightArrow - 1 >= 0)
						pathArrowsPositions[_currentHighlightArrow - 1].state = ArrowState.Default;
					
					pathArrowsPositions[_currentHighlightArrow].state = ArrowState.Default;
				
					if (_currentHighlightArrow + 1 < pathArrowsPositions.Length)
						pathArrowsPositions[_currentHighlightArrow + 1].state = ArrowState.Default;
					
					_currentHighlightArrow++;
					
					_arrowsOffsetToData = 0;
					// Finds the first arrow ahead of the vehicle: outside the start group, past
					// its point, or on that point at a time not below TimeOnCurve. The offset
					// stays 0 if there is none.
					for (int i = 0; i < pathArrowsPositions.Length && i < _currentPathArrowCount; i++)
					{
						if (pathArrowsPositions[i].groupId != StartGroup.GroupId ||
						    pathArrowsPositions[i].pointId > ClosestPoint.pointId ||
						    (pathArrowsPositions[i].pointId == ClosestPoint.pointId && pathArrowsPositions[i].time >= TimeOnCurve))
						{
							_arrowsOffsetToData = i;
							break;
						}
					}
				
					// Wraps back to the first arrow ahead after passing the pooled window or the
					// last arrow; e.g. a pool of 10 with offset 3 wraps at 13.
					if (_currentHighlightArrow >= gpsArrowPoosSize + _arrowsOffsetToData || 
					    _currentHighlightArrow >= _currentPathArrowCount)
					{
						_currentHighlightArrow = _arrowsOffsetToData;
					}
					
					if (_currentHighlightArrow - 1 >= 0)
						pathArrowsPositions[_currentHighlightArrow - 1].state = ArrowState.Midlight;
					
					pathArrowsPositions[_currentHighlightArrow].state = ArrowState.Highlight;
				
					if (_currentHighlightArrow + 1 < pathArrowsPositions.Length)
						pathArrowsPositions[_currentHighlightArrow + 1].state = ArrowState.MidlightAfter;
				
					for (int i = 0; i < _currentPathArrowCount; i++)
					{
						if (i >= _arrowPoolRenderers.Count || 
						    i + _arrowsOffsetToData >= pathArrowsPositions.Length)
						    break;
						
						switch (pathArrowsPositions[i + _arrowsOffsetToData].state)
						{
							case ArrowState.Default:
								_arrowPoolRenderers[i].sharedMaterial = defaultArrowMaterial;
								break;
							case ArrowState.Midlight:
								_arrowPoolRenderers[i].sharedMaterial = lightArrowMaterial;
								break;
							case ArrowState.Highlight:
								_arrowPoolRenderers[i].sharedMaterial = highlightArrowMaterial;
								break;
							case ArrowState.MidlightAfter:
								_arrowPoolRenderers[i].sharedMaterial = lightArrowMaterial2;
								break;
						}
					}

					// The fade lasts 0.2 s minus a speed term. That term is the speed capped at
					// MaxLimit_KMH, times MaxLimit_KMH / 2560 and 0.25, so faster driving cycles
					// the highlight sooner.
					float speed = 0;
					
					if (GameManager.Instance.Vehicle != null)
					{
						speed = Mathf.Min(GameManager.Instance.Vehicle.Velocity, 
							            GameManager.Instance.Vehicle.km_h.MaxLimit_KMH) * 
							        GameManager.Instance.Vehicle.km_h.MaxLimit_KMH / 2560f * 0.25f;
					}


					// Waits for the whole fade before moving the highlight again.
					yield return StartCoroutine(ColorFade(0.2f - speed));
				}

				yield return null;
			}
		}

		/// <summary>
		/// Over time seconds, lightArrowMaterial goes from the highlight colour to the base colour
		/// and lightArrowMaterial2 goes the other way. Both are shared, so every arrow using them
		/// changes together; e.g. time 0.2 with 0.02 s frames takes 10 frames.
		/// </summary>
		IEnumerator ColorFade(float time)
		{
			float t = 0;

			lightArrowMaterial.SetColor("_Color", highlightArrowColor);
			lightArrowMaterial2.SetColor("_Color", baseArrowColor);

			while (t < 1)
			{
				t += Time.deltaTime / time;
				
				lightArrowMaterial.SetColor("_Color", Color.Lerp(highlightArrowColor, baseArrowColor, t));
				lightArrowMaterial2.SetColor("_Color", Color.Lerp(baseArrowColor, highlightArrowColor, t));
				
				yield return null;
			}
		}

		/// <summary>
		/// Skips everything until a vehicle and the quadtree exist, and while a route update is
		/// pending.
		/// </summary>
		private void Update()
		{
			if (GameManager.Instance.Vehicle == null || !_initialized || IsUpdating) return;
			
			if (_currentFrame % updatePlayerPositionRate == 0)
			{
				FindClosestTrafficPointsToPlayer();
			}

			if (ClosestPoint != null && _closestNextPoint != null)
			{
				// Only a projection strictly between the segment's ends updates
				// ClosestPositionOnRoad and TimeOnCurve, so both keep their last values once the
				// vehicle is past either end.
				var pointOnLine = TrafficUtils.ClosestPointOnLine(
					ClosestPoint.cachedGlobalPosition, 
					_closestNextPoint.cachedGlobalPosition,
					GameManager.Instance.Vehicle.transform.position);

				var forwardPlayerLine = (_closestNextPoint.cachedGlobalPosition - ClosestPoint.cachedGlobalPosition).normalized;
				var playerLine = (pointOnLine - ClosestPoint.cachedGlobalPosition).normalized;
				var playerLineRev = (pointOnLine - _closestNextPoint.cachedGlobalPosition).normalized;

				if (Vector3.Dot(forwardPlayerLine,playerLine) > 0 &&
				    Vector3.Dot(-1f * forwardPlayerLine, playerLineRev) > 0)
				{
					ClosestPositionOnRoad = pointOnLine;
					// transitionLength on the next point is the length of the segment arriving at
					// it; e.g. 4 units into a 10-unit segment gives 0.4.
					TimeOnCurve = Vector3.Distance(ClosestPoint.cachedGlobalPosition, pointOnLine) /
					              _closestNextPoint.transitionLength;
				}


				if (drawPath)
				{
					DrawPathOnRoad();
				}

				// Keeps pathLenghts[0] in step with the vehicle every frame.
				UpdateFirstPointLength();
			}

			_currentFrame++;
		}

		/// <summary>
		/// Searches group connections, where a group's cost is the summed lineDistance of every
		/// group from start plus additionalCost. Returns the target group with its AStarParent
		/// chain back to start, or null when the target can't be reached.
		/// </summary>
		public TrafficLineGroup GetPathToTarget(TrafficLineGroup start, float additionalCost = 0f)
		{
			_closedSet.Clear();
			_openSet.Clear();

			start.AStarCost = start.lineDistance + additionalCost;
			start.AStarParent = null;
			_openSet.Insert(start);

			bool isFirst = true;
			TrafficLineGroup choice = null;
			float cost = float.PositiveInfinity;
			do
			{
				var g = _openSet.RemoveRoot();
				
				_closedSet.Add(g);

				if (g == _targetGroup)
				{
					// If the search starts in the target group while the vehicle is already past
					// the target point, the first visit doesn't count and the group is reopened,
					// so a loop back to it can be found. Needs ClosestPoint and TargetPoint set.
					if (g == start && ClosestPoint.pointId > TargetPoint.pointId && isFirst == true)
					{
						_closedSet.Remove(g);
					}
					else if (choice == null || g.AStarCost < cost)
					{
						choice = g;
						cost = g.AStarCost;
						if (firstMatchEnds) break;
					}
				}

				isFirst = false;
				for (int i = 0; i < g.NextGroups.Count; i++)
				{
					// A next group that received a new cost also offers its side lines at one more
					// unit, with that next group as their parent.
					if (AddGroupToCheap(g, g.NextGroups[i].group, g.AStarCost + g.NextGroups[i].group.lineDistance))
					{
						if (useTrafficPoints)
						{
							for (int sideLineCount = 0; sideLineCount < g.NextGroups[i].group.SideLines.Count; sideLineCount++)
							{
								AddGroupToCheap(g.NextGroups[i].group, g.NextGroups[i].group.SideLines[sideLineCount],
									g.AStarCost + g.NextGroups[i].group.lineDistance + 1);
							}
						}
					}
				}
			} while (_openSet.heap.Count > 0);

			return choice;
		}

		/// <summary>
		/// Closed groups are refused, unseen groups with points are queued, and queued groups
		/// change only for a lower dis. Any change sets the parent, rebuilds the whole heap and
		/// returns true.
		/// </summary>
		private bool AddGroupToCheap(TrafficLineGroup current, TrafficLineGroup newGroup, float dis)
		{
			if (_closedSet.Contains(newGroup)) return false;
			
			bool haveToUpdate = false;
			if (!_openSet.heap.Contains(newGroup) && newGroup.points.Count > 0)
			{
				newGroup.AStarCost = dis;
				_openSet.Insert(newGroup);
				haveToUpdate = true;
			}
			else if (dis < newGroup.AStarCost)
			{
				haveToUpdate = true;
			}

			if (!haveToUpdate) return false;

			newGroup.AStarCost = dis;
			newGroup.AStarParent = current;
			_openSet.BuildHeap();

			return true;
		}

		/// <summary>
		/// Walks back from the target group along FinalAStarParent and prepends each group and its
		/// points, so path and PathPoints run from start to target; then computes directions and
		/// lengths.
		/// </summary>
		private void ReconstructPath(TrafficLineGroup startGroup)
		{
			var current = startGroup;
			var newSideLine = false;
			TrafficLineGroup last = null;
			
			while (current != null)
			{
				int endPoint = current.points.Count - 1;
				int startPoint = 0;

				// When the following group is a neighbouring lane, only this group's first point
				// is kept, so the lane change leaves from it.
				if (endPoint > 0 && useTrafficPoints && last != null && 
				    TrafficUtils.IsNeighbor(current, last))
				{
					endPoint = 0;
				}
				else if (current.FinalAStarParent != null &&
				    TrafficUtils.IsNeighbor(current, current.FinalAStarParent))
				{
					startPoint = 1;
				}
				
				for (int pointId = endPoint; pointId >= startPoint; pointId--)
				{
					PathPoints.Insert(0, current.points[pointId]);
					// Stretches this group's end into the crossing found for the group handled
					// just before: the point before its last becomes two Copy() results, and the
					// second is pushed forward by half the crossing's connection range (x for
					// Left/Right sides, y otherwise).
					if (newSideLine && pointId == endPoint - 2)
					{
						newSideLine = false;
						PathPoints[1] = PathPoints[1].Copy();
						PathPoints.Insert(1, PathPoints[1].Copy());
						
						var dir = (PathPoints[1].position - PathPoints[0].position);
						dir = dir.normalized;

						if (current.incomingSide == CrossroadSide.Left ||
						    current.incomingSide == CrossroadSide.Right)
							dir *= current.crossing.connectionRange.x * 0.5f;
						else
							dir *= current.crossing.connectionRange.y * 0.5f;
						
						PathPoints[2].cachedGlobalPosition += dir;
						
						var oldPoint = PathPoints[1];
						var oldPos = PathPoints[1].cachedGlobalPosition - PathPoints[0].cachedGlobalPosition;
						// The lengths of both changed legs are recomputed from the new positions.
						oldPoint.transitionLength = oldPos.magnitude;

						var newPoint = PathPoints[2];
						var newPos = PathPoints[2].cachedGlobalPosition - PathPoints[1].cachedGlobalPosition;
						newPoint.transitionLength = newPos.magnitude;
					}
				}

				// The stretch applies only to the group handled right after the one that asked for
				// it.
				newSideLine = false;

				// The joining point takes its curve point (stored relative to the parent's
				// transform), transition type and length from the parent's connection to this
				// group.
				if (current.FinalAStarParent != null)
				{
					for (int i = 0; i < current.FinalAStarParent.NextGroups.Count; i++ )
					{
						if (current.FinalAStarParent.NextGroups[i].group == current)
						{
							PathPoints[0].curvePoint1 = current.FinalAStarParent.NextGroups[i].curvePoint + current.FinalAStarParent.transform.position;
							PathPoints[0].transitionType = current.FinalAStarParent.NextGroups[i].transitionType;
							PathPoints[0].transitionLength = current.FinalAStarParent.NextGroups[i].transitionLength;
							break;
						}
					}
				}

				var inserted = current.FinalAStarParent;
				// Cleared so the chain can't carry over into the next reconstruction.
				current.FinalAStarParent = null;
				path.Insert(0, current);
				
				// Where the parent enters the crossing on the side this group leaves it, a copy of
				// the first point is pushed back by half the connection range, and the next group
				// handled is stretched as well.
				if (inserted != null && inserted.incomingSide == current.outgoingSide && 
				    inserted.crossing != null)
				{
					var dir = (PathPoints[0].position - PathPoints[1].position).normalized;
					if (inserted.incomingSide == CrossroadSide.Left ||
					    inserted.incomingSide == CrossroadSide.Right)
						dir *= inserted.crossing.connectionRange.x * 0.5f;
					else
						dir *= inserted.crossing.connectionRange.y * 0.5f;
				
					PathPoints.Insert(0, PathPoints[0].Copy());
					PathPoints[0].cachedGlobalPosition += dir;
					PathPoints[1].transitionLength = (PathPoints[0].cachedGlobalPosition - PathPoints[1].cachedGlobalPosition).magnitude;

					newSideLine = true;
				}
				
				last = current;
				current = inserted;
				
				
			}

			GetPathDirectionsAndLength();
		}

		/// <summary>
		/// For each pair in path with no matching connection in NextGroups, nothing is added, so
		/// the lists can end up shorter than path.
		/// </summary>
		private void GetPathDirectionsAndLength()
		{
			pathDirections.Clear();
			pathLenghts.Clear();
			
			for (int i = 0; i < path.Count - 1; i++)
			{
				for (int j = 0; j < path[i].NextGroups.Count; j++)
				{
					if (path[i].NextGroups[j].group == path[i + 1])
					{
						pathDirections.Add((int)path[i].NextGroups[j].direction);
						pathLenghts.Add(path[i].lineDistance);
						break;
					}
				}
			}
			
			// The last group has no onward connection. Direction.Straight stands for it, and its
			// length is the part of the group up to the target point.
			pathDirections.Add((int)Direction.Straight);
			pathLenghts.Add(0);

			// Sums the transitions of points 1 up to TargetPoint.pointId in the last group; e.g.
			// target point 3 adds those of points 1, 2 and 3.
			for (int i = 1; i < path[path.Count - 1].points.Count; i++)
			{
				if (i <= TargetPoint.pointId)
					pathLenghts[pathLenghts.Count - 1] += path[path.Count - 1].points[i].transitionLength;
			}
			
			UpdateFirstPointLength();
		}

		/// <summary>
		/// Sets pathLenghts[0] to the distance left in the first group: the rest of the current
		/// segment plus each later segment. E.g. TimeOnCurve 0.4 on a 10-unit segment leaves 6 plus
		/// the rest. When the next point isn't past point 0 of the start group, the value is 0.
		/// </summary>
		private void UpdateFirstPointLength()
		{
			if (pathLenghts.Count > 0 && path.Count > 0 && StartGroup != null)
			{
				if (_closestNextPoint.pointId > 0 && _closestNextPoint.groupId == StartGroup.GroupId)
				{
					pathLenghts[0] = (1f - TimeOnCurve) * _closestNextPoint.transitionLength;

					for (int i = _closestNextPoint.pointId + 1; i < path[0].points.Count; i++)
						pathLenghts[0] += path[0].points[i].transitionLength;
				}
				else
				{
					pathLenghts[0] = 0;
				}
			}
		}

		/// <summary>
		/// Follows path points from ClosestPoint onward, using the vehicle position for the first
		/// point and skipping groups left by a lane change. After the target point it adds the
		/// exact destination and returns; if the target is the last point of the last group, the
		/// destination isn't added.
		/// </summary>
		private void GetPathPointsPositions()
		{
			pathPointsPositions.Clear();

			var tmp = Vector3.zero;
			bool useFistPoint = true;
			bool ended = false;
			for (int i = 0; i < path.Count; i++)
			{
				if (useTrafficPoints && i + 1 < path.Count && TrafficUtils.IsNeighbor(path[i], path[i + 1]))
					continue;
				
				for (int j = i != 0 ? 0 : ClosestPoint.pointId; j < path[i].points.Count; j++)
				{
					if (ended)
					{
						tmp.x = _currentTarget.cachedGlobalPosition.x;
						tmp.z = _currentTarget.cachedGlobalPosition.z;
						tmp.y = 10001;
						
						pathPointsPositions.Add(tmp);
						return;
					}
					
					if (j == TargetPoint.pointId && path[i].GroupId == TargetPoint.groupId)
					{
						ended = true;
					}
					
					if (i == 0 && useFistPoint == true)
					{
						useFistPoint = false;
						tmp = GameManager.Instance.Vehicle.transform.position;
					}
					else 
					{
						tmp = path[i].points[j].cachedGlobalPosition;
					}
					
					tmp.y = 10001;
					pathPointsPositions.Add(tmp);
				}
			}
		}

		/// <summary>
		/// Lays out arrow data every distanceBetweenArrows along PathPoints, from the vehicle's
		/// start group to the target, and keeps the highlight on the same spot across rebuilds.
		/// </summary>
		private void GetPathArrowPositions()
		{
			var distanceOffeset = 0f;
			
			if (StartGroup == null)
			{
				return;
			}
			
			// Reuses the offset of the first old arrow in the start group, so the new arrows keep
			// the old spacing phase on that group.
			int c = 0;
			for (; c < _currentPathArrowCount; c++)
			{
				if (pathArrowsPositions[c].groupId == StartGroup.GroupId)
				{
					distanceOffeset = pathArrowsPositions[c].distance;
					break;
				}
			}

			if (TargetPoint == null)
			{
				return;
			}

			var index = 0;
			// The old highlight's data is read before the states are reset and the entries
			// rewritten.
			var highlightedArrow = pathArrowsPositions[_currentHighlightArrow];
			
			if (_currentHighlightArrow - 1 >= 0)
				pathArrowsPositions[_currentHighlightArrow - 1].state = ArrowState.Default;

			pathArrowsPositions[_currentHighlightArrow].state = ArrowState.Default;

			if (_currentHighlightArrow + 1 < pathArrowsPositions.Length)
				pathArrowsPositions[_currentHighlightArrow + 1].state = ArrowState.Default;

			bool highlightMoved = false;
			bool nextStep = false;
			_currentPathArrowCount = 0;
			for (int i = 0; i < pathArrowsPositions.Length; i++)
			{
				// Stops when PathPoints runs out, at TargetPoint when it lies ahead in the start
				// group, or at the destination point.
				if (PathPoints.Count <= index + 1 || 
				    (PathPoints[index] == TargetPoint && 
				     TargetPoint.groupId == StartGroup.GroupId && 
				     ClosestPoint.pointId <= TargetPoint.pointId) ||
				    PathPoints[index] == _currentTarget)
				{
					if (nextStep)
					{
						nextStep = false;
					}
					else
					{
						break;
					}
				}
				
				// Uses the transition into the next point, with offset over length as the curve
				// parameter; e.g. 2.5 along a 10-unit line gives t 0.25.
				switch (PathPoints[index + 1].transitionType)
				{
					case TransitionType.Line:
						pathArrowsPositions[i].position = Vector3.Lerp(
							PathPoints[index].cachedGlobalPosition, 
							PathPoints[index + 1].cachedGlobalPosition, 
							distanceOffeset / PathPoints[index + 1].transitionLength);
						break;
					case TransitionType.CurveBezier2:
						pathArrowsPositions[i].position = TrafficUtils.Bezier2(
							PathPoints[index].cachedGlobalPosition, 
							PathPoints[index + 1].cachedGlobalPosition, 
							PathPoints[index + 1].curvePoint1, 
							distanceOffeset / PathPoints[index + 1].transitionLength);	
						break;
					case TransitionType.CurveBezier3:
						pathArrowsPositions[i].position = TrafficUtils.Bezier3(
							PathPoints[index].cachedGlobalPosition, 
							PathPoints[index + 1].cachedGlobalPosition, 
							PathPoints[index + 1].curvePoint1,
							PathPoints[index + 1].curvePoint2,
							distanceOffeset / PathPoints[index + 1].transitionLength);	
						break;
				}

				pathArrowsPositions[i].distance = distanceOffeset;
				pathArrowsPositions[i].time = distanceOffeset / PathPoints[index + 1].transitionLength;
				pathArrowsPositions[i].pointId = PathPoints[index].pointId;
				pathArrowsPositions[i].groupId = PathPoints[index].groupId;

				
				// The arrow with the same point, group and exact time as the old highlight takes
				// the highlight again, with lit neighbours.
				if (!highlightMoved  && 
				    highlightedArrow.pointId == pathArrowsPositions[i].pointId && 
				    highlightedArrow.groupId == pathArrowsPositions[i].groupId && 
				    highlightedArrow.time == pathArrowsPositions[i].time)
				{
					if (i - 1 >= 0) 
						pathArrowsPositions[i - 1].state = ArrowState.Midlight;
					
					pathArrowsPositions[i].state = ArrowState.Highlight;
					
					if (i + 1 < pathArrowsPositions.Length) 
						pathArrowsPositions[i + 1].state = ArrowState.MidlightAfter;
					
					_currentHighlightArrow = i;
					highlightMoved = true;
				}

				var direction = Direction.Straight;

				pathArrowsPositions[i].childRotation.z = 0;
				// On a connection between groups, turning arrows tilt up to 45 degrees at the
				// middle; e.g. time 0.25 gives 22.5. Right turns negate the tilt, and in both
				// cases y rises by the tilt's size over 45, up to 1 unit.
				if (PathPoints[index].groupId != PathPoints[index + 1].groupId)
				{
					var current = TrafficManager.Instance.trafficGroups[PathPoints[index].groupId];

					for (int j = 0; j < current.NextGroups.Count; j++)
					{
						if(current.NextGroups[j].group.GroupId == PathPoints[index + 1].groupId)
						{
							direction = current.NextGroups[j].direction;
							break;
						}
						
					}
					
					if (direction == Direction.Left || direction == Direction.Right)
					{
						pathArrowsPositions[i].childRotation.z = Mathf.Lerp(0, 45, 
							pathArrowsPositions[i].time <= 0.5f ? 
								(pathArrowsPositions[i].time) * 2 :
								(1f - (pathArrowsPositions[i].time - 0.5f) * 2));

						if (direction == Direction.Right)
						{
							pathArrowsPositions[i].childRotation.z *= -1f;
							pathArrowsPositions[i].position.y -= pathArrowsPositions[i].childRotation.z / 45f;
						}
						else
							pathArrowsPositions[i].position.y += pathArrowsPositions[i].childRotation.z / 45f;
					}
				}

				// Each arrow faces the one after it, and the last copies the rotation of the one
				// before.
				if (i > 0)
				{
					pathArrowsPositions[i - 1].rotation = 
						Quaternion.LookRotation(pathArrowsPositions[i].position - pathArrowsPositions[i - 1].position);
				}
				
				distanceOffeset += distanceBetweenArrows;
				
				// Moves to the next point at most once per arrow; e.g. spacing 1 on a 2.5-unit
				// transition places arrows at 0, 1 and 2 and carries 0.5 into the next.
				if (distanceOffeset >= PathPoints[index + 1].transitionLength)
				{
					distanceOffeset -= PathPoints[index + 1].transitionLength;
					index++;
				}

				_currentPathArrowCount++;
			}
			
			if (_currentPathArrowCount > 2)
			{
				pathArrowsPositions[_currentPathArrowCount - 1].rotation = 
					pathArrowsPositions[_currentPathArrowCount - 2].rotation;
			}
		}

		/// <summary>
		/// Every frame, fills pool slots from the arrow data starting at index
		/// ClosestPoint.pointId, and hides any slot left over. Needs TargetPoint set whenever
		/// StartGroup is.
		/// </summary>
		private void DrawPathOnRoad()
		{
			if (ClosestPoint == null)
				return;
			
			int j = ClosestPoint.pointId;
			int i = 0;
			var heightOffset = new Vector3(0, 0.2f, 0);
			bool passedPlayer = false;
			bool skipFirst = true;
			
			while (i < gpsArrowPoosSize)
			{
				// Slots beyond the arrow data, or with no start group, are hidden.
				if (i >= _currentPathArrowCount || j >= _currentPathArrowCount ||
				    StartGroup == null)
				{
					_arrowPoolRenderers[i].enabled = false;
					i++;
					continue;
				}
	
				// An arrow is skipped when it sits in the target group at or past the target
				// point, is outside the start group and is not past ClosestPoint's index. It is
				// also skipped when it sits in the start group behind the vehicle before any shown
				// arrow at or past ClosestPoint's index. An arrow followed by one with group -1 is
				// always shown.
				if (((pathArrowsPositions[j].groupId != TargetPoint.groupId ||
				      pathArrowsPositions[j].pointId < TargetPoint.pointId ||
				      pathArrowsPositions[j].groupId == StartGroup.GroupId ||
				      pathArrowsPositions[j].pointId > ClosestPoint.pointId) && 
				     (pathArrowsPositions[j].groupId != StartGroup.GroupId ||
				      pathArrowsPositions[j].pointId > ClosestPoint.pointId ||
				      (pathArrowsPositions[j].pointId == ClosestPoint.pointId &&
				       pathArrowsPositions[j].time >= TimeOnCurve) ||
				      (pathArrowsPositions[j].pointId < ClosestPoint.pointId && passedPlayer))) ||
				    (j + 1 < _currentPathArrowCount && pathArrowsPositions[j + 1].groupId == -1))
				{
					if (pathArrowsPositions[j].pointId >= ClosestPoint.pointId)
						passedPlayer = true;

					// The first qualifying arrow is never shown, and the offset then points just
					// past it.
					if (skipFirst)
					{
						skipFirst = false;
						j++;
						_arrowsOffsetToData = j;
						continue;
					}

					_arrowPoolRenderers[i].enabled = true;

					// Lifted 0.2 units above the road.
					_arrowPool[i].position = pathArrowsPositions[j].position + heightOffset;
					_arrowPool[i].rotation = pathArrowsPositions[j].rotation;
				
					_arrowPool[i].GetChild(0).localEulerAngles = pathArrowsPositions[j].childRotation;

					switch (pathArrowsPositions[j].state)
					{
						case ArrowState.Default:
							_arrowPoolRenderers[i].sharedMaterial = defaultArrowMaterial;
							break;
						case ArrowState.Midlight:
							_arrowPoolRenderers[i].sharedMaterial = lightArrowMaterial;
							break;
						case ArrowState.Highlight:
							_arrowPoolRenderers[i].sharedMaterial = highlightArrowMaterial;
							break;
						case ArrowState.MidlightAfter:
							_arrowPoolRenderers[i].sharedMaterial = lightArrowMaterial2;
							break;
					}

					i++;
				}
				
				j++;
			}

		}
	}

}
