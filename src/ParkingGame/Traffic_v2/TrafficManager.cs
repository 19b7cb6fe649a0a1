/*
 * Keeps a pool of traffic vehicles and spawns, recycles and despawns them around the player's
 * vehicle. The first vehicle load collects spawn points from the scene's route container, sizes
 * the pools per device performance class (remote settings first, otherwise inspector data) and
 * spawns cars. Later loads only respawn into the existing pools. Certain points are filled at once
 * and optional points near the player are filled next; two coroutines then keep adding optional
 * cars in a ring around the player and returning distant unseen ones. Cars move between the idle
 * dictionary and activeTrafficCars, and restart, reload and finish events stop the coroutines and
 * return every car to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ParkingGame;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Traffic_v2.Pool;
using ParkingGame.TrafficCommon;
using Performance;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ParkingGame.Traffic_v2 {
	public class TrafficManager : MonoBehaviour {
		/// <summary>
		/// Lazily resolved singleton. Unity's overloaded null check makes a destroyed instance
		/// count as null, so the scene search runs again after it is destroyed.
		/// </summary>
		private static TrafficManager _instance;
		public static TrafficManager Instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<TrafficManager>();
				}
				return _instance;
			}
		}
		/// <summary>
		/// When false, Awake returns at once, so no events are subscribed and nothing is pooled or
		/// spawned.
		/// </summary>
		public bool enabledNewTraffic;
		/// <summary>
		/// When false, the optional-spawn coroutine skips points that fall inside the current
		/// camera's viewport.
		/// </summary>
		public bool spawnCarsInView;
		/// <summary>
		/// When true, CollectSpawnPoints builds an extra single-group route of optional points for
		/// each traffic-type group.
		/// </summary>
		public bool makeAllPointsOptional;
		public AudioClip[] carHorn;

		[HideInInspector]
		public TrafficRouteContainer trafficRoute;
		[NonSerialized]
		public List<TrafficLineGroup> trafficGroups = new List<TrafficLineGroup>();
		[HideInInspector]
		public List<TrafficVehiclePoolData> vehicleData = new List<TrafficVehiclePoolData>();
		
		/// <summary>
		/// Built by InitParams from vehicleData and used only when remote settings define no
		/// performance class.
		/// </summary>
		private DisabledFunctionalityParams _localTrafficParams;

		public Action<int> GroupTriggered;
		
		public List<SpawnPoint> spawnPoints;
		
		/// <summary>
		/// Inner radius of the ring where the coroutine spawns optional cars; the outer radius is
		/// this plus spawnOptionalCarsRange. With 100 and 50, squared distances from 10000 to 22500
		/// qualify.
		/// </summary>
		public float spawnOptionalCarsFromDinstance = 100f;
		public float spawnOptionalCarsRange = 50f;
		/// <summary>
		/// Minimum gap to every active traffic car, compared squared (15 gives 225).
		/// </summary>
		public float spawnDistanceToOtherCars = 15f;
		/// <summary>
		/// Optional-spawned cars farther than this from the player, and not visible, are returned
		/// to the pool.
		/// </summary>
		public float despawnDistance = 200f;

		public bool allowsGoRightOnRed = true;
		/// <summary>
		/// The initial optional pass needs a point outside the box |x| &lt;= 5 and |z| &lt;= 10 in
		/// the player vehicle's local space.
		/// </summary>
		public float minXSpawnDistance = 5f;
		public float minZSpawnDistance = 10f;

		/// <summary>
		/// Number of points or cars the coroutines check before yielding a frame.
		/// </summary>
		public int checkPointsPerFrame = 5;

		/// <summary>
		/// Compared with the car count on a route's first group plus all of its next groups.
		/// </summary>
		public int maxCarsPerGroup = 3;
		/// <summary>
		/// SpawnVehicle refuses to take a new idle instance once this many cars are active.
		/// </summary>
		public int maxActiveCars = 20;
		
		#region Lights time
		[Space]
		public float greenLightTime = 10f;
		public float yellowLightTime = 4;
		public float allRedLightTime = 2;
		/// <summary>
		/// Set in Awake to green + yellow + all-red, so 10 + 4 + 2 = 16 with the defaults.
		/// </summary>
		public float TotalLightsTimeCycle { get; private set; }
		#endregion

		/// <summary>
		/// Idle instances, keyed by TrafficVehicleType cast to int. A car is in this dictionary or
		/// in activeTrafficCars, and the spawn and disable methods move it between them.
		/// </summary>
		private Dictionary<int, List<TrafficCarBehaviour>> _vehiclesInstances = new Dictionary<int, List<TrafficCarBehaviour>>();
		[HideInInspector]
		public List<TrafficCarBehaviour> activeTrafficCars = new List<TrafficCarBehaviour>();
		void Awake() {
			if (!enabledNewTraffic) {
				return;
			}
			// Subscribing and also calling Initialize directly covers both orders of start-up;
			// InitParams only rebuilds local data, so running it twice is harmless.
			ApplicationInitialization.InitializedEvent += Initialize;

			if (ApplicationInitialization.IsInitialized) {
				Initialize();
			}
			// The first vehicle load runs the full setup with pool creation.
			GameManager.Instance.VehicleLoaded += HandleLevelLoaded;
			
			TotalLightsTimeCycle = greenLightTime + yellowLightTime + allRedLightTime;
		}

		private void Initialize() {
			InitParams();
		}

		/// <summary>
		/// Runs once: it unsubscribes itself and subscribes RespawnOnLevelLoaded, so pools are
		/// instantiated only on the first load.
		/// </summary>
		private void HandleLevelLoaded()
		{
			GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;

            // Spawn points must be collected first because CollectSpawnPoints assigns
            // trafficRoute, which SpawnVehicle reads.
            this.spawnPoints = CollectSpawnPoints();
		    CreateVehiclesPool();
            if (this.spawnPoints.Count > 0)
            {
                this.SpawnVehicles(this.spawnPoints);
			}
            
            GameManager.Instance.VehicleLoaded += RespawnOnLevelLoaded;
			
			// Restart, reload and finish all return every active car to the pool through
			// HandleGameRestart.
			GameManager.Instance.GameRestart += HandleGameRestart;
            GameManager.Instance.LevelDataReloaded += HandleGameRestart;
            GameManager.Instance.LevelDataReloaded += LevelDataReloaded;
            GameManager.Instance.GameFinished += HandleGameRestart;
        }

        private void HandleGameRestart()
	    {
	        // Stops both spawn and despawn coroutines; SpawnVehicles starts them again.
	        StopAllCoroutines();
	        if (this.activeTrafficCars.Count > 0)
	        {
	            this.DisableAllVehicles();
	        }
	    }

        /// <summary>
        /// Clearing the flag lets the next CollectSpawnPoints build optional routes for every group
        /// again.
        /// </summary>
        private void LevelDataReloaded()
        {
            for (int i = 0; i < this.trafficGroups.Count; i++)
            {
                this.trafficGroups[i].CachedForOptional = false;
            }
        }
		private void OnDestroy() {
			ApplicationInitialization.InitializedEvent -= Initialize;
			if (GameManager.Instance != null) {
				GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;
				GameManager.Instance.VehicleLoaded -= RespawnOnLevelLoaded;

				GameManager.Instance.GameRestart -= HandleGameRestart;
				GameManager.Instance.GameFinished -= HandleGameRestart;
				GameManager.Instance.LevelDataReloaded -= HandleGameRestart;
				GameManager.Instance.LevelDataReloaded -= LevelDataReloaded;
			}

			StopAllCoroutines();
		}

        /// <summary>
        /// Reuses the existing pools; only spawn points are collected again and cars are spawned.
        /// </summary>
        private void RespawnOnLevelLoaded()
        {
            this.spawnPoints = this.CollectSpawnPoints();
            if (this.spawnPoints.Count > 0)
            {
                this.SpawnVehicles(this.spawnPoints);
            }
        }

        /// <summary>
        /// Looks up the route container again on each call and gathers the spawn points of all its
        /// routes. With makeAllPointsOptional set, routes added here are appended to the
        /// container's route list, so their RouteId indexes that list.
        /// </summary>
        private List<SpawnPoint> CollectSpawnPoints()
        {
            var spawnPoints = new List<SpawnPoint>();
            this.trafficRoute = FindObjectOfType<TrafficRouteContainer>();
            if (this.trafficRoute != null)
            {
                this.trafficRoute.CacheRoutes(trafficGroups);
                for (int routeIter = 0; routeIter < trafficRoute.routes.Count; routeIter++)
                {
                    spawnPoints.AddRange(this.trafficRoute.routes[routeIter].SpawnPoints);
                }
                
                if (makeAllPointsOptional) {
                	for (int groupIter = 0; groupIter < trafficGroups.Count; groupIter++)
                	{
                		// Groups already marked CachedForOptional are skipped so a group never
                		// gets a second generated route.
                		if (trafficGroups[groupIter].pointType != PointType.Traffic || trafficGroups[groupIter].CachedForOptional)
                		{
                			continue;
                		}                		
                		TrafficRoute route = new TrafficRoute();
						route.RouteType = RouteType.Inteligent;
		                route.RoadEndAction = RoadEndAction.Despawn;
		                route.Triggered = false;
		                route.groups.Add(trafficGroups[groupIter]);
		                route.GroupsGUIDS.Add(trafficGroups[groupIter].GUID);
		                trafficRoute.routes.Add(route);
                
		                // The first and last points of a group are never spawn points: a group of
		                // 5 points gives optional points at indices 1, 2 and 3.
		                for (int pointIter = 1; pointIter < trafficGroups[groupIter].points.Count - 1; pointIter++)
		                {
		                    SpawnPoint spPoint = new SpawnPoint();
		                    spPoint.data = trafficGroups[groupIter].points[pointIter];
		                    spPoint.PointId = pointIter;
		                    spPoint.SpawnType = SpawnType.Optional;
		                    spPoint.PreferedVehicle = PreferedVehicle.Random;
		                    // The route was just appended, so its index is the last one.
		                    spPoint.RouteId = this.trafficRoute.routes.Count - 1;
		                    route.SpawnPoints.Add(spPoint);
		                }
		                spawnPoints.AddRange(route.SpawnPoints);
                		trafficGroups[groupIter].CachedForOptional = true;
                	}
                }
            }

            return spawnPoints;
        }

        /// <summary>
        /// Builds a map of performance class to (vehicle type name -&gt; pool size as text). For
        /// example, Car0 with Low:2 and High:5 gives Low {Car0:"2"} and High {Car0:"5"}. Values are
        /// strings so the result has the same shape as the remote settings that GetParameters
        /// parses.
        /// </summary>
        private void InitParams()
        {
            _localTrafficParams = new DisabledFunctionalityParams();
            var devPerfomanceClassParams = new Dictionary<DevicePerformanceClass, Dictionary<string, string>>();
            for (var classIter = 0; classIter < vehicleData.Count; classIter++)
            {
                for (var vehicleIter = 0; vehicleIter < vehicleData[classIter].vehiclePool.Count; vehicleIter++)
                {
                    Dictionary<string, string> vehicleDict;
                    if (!devPerfomanceClassParams
                        .TryGetValue(vehicleData[classIter].vehiclePool[vehicleIter].devicePerformance, out vehicleDict))
                    {
                        vehicleDict = new Dictionary<string, string>();
                        devPerfomanceClassParams[vehicleData[classIter].vehiclePool[vehicleIter].devicePerformance] =
                            vehicleDict;
                    }
                    vehicleDict[vehicleData[classIter].vehicleType.ToString()] =
                        vehicleData[classIter].vehiclePool[vehicleIter].vehiclePoolSize.ToString();
                }
            }
            // Entry order follows the dictionary's enumeration order.
            _localTrafficParams.classParams = new DisabledClassParam[devPerfomanceClassParams.Count];
            int arrayIter = 0;
            foreach (var classPerfomance in devPerfomanceClassParams)
            {
                _localTrafficParams.classParams[arrayIter] = new DisabledClassParam(classPerfomance.Key, classPerfomance.Value);
                arrayIter++;
            }
        }

        /// <summary>
        /// Rebuilds the local params on each call, then uses remote TRAFFIC settings only when they
        /// define a class. A null class result passes null on, and GetParameters then falls back to
        /// the defaults.
        /// </summary>
        private Dictionary<TrafficVehicleType, int> GetVehiclePoolSizes()
        {
            InitParams();
            DisabledFunctionalityParams parameters = DevicePerformance.Instance.GetRemoteSettings(PerformanceFunctionality.TRAFFIC);
            DisabledClassParam trafficParams;
            if (parameters != null && parameters.ClassDefined)
            {
                trafficParams = DevicePerformance.Instance.GetValueForCurrentClass(parameters);
            }
            else
            {
                trafficParams = DevicePerformance.Instance.GetValueForCurrentClass(this._localTrafficParams);
            }
            return this.GetParameters(trafficParams == null ? null : trafficParams.parameters);
        }

		/// <summary>
		/// Matches parameter keys to enum names without regard to case. A value that fails to parse
		/// takes the defaultVehiclePool of the first vehicleData entry with that type. Every type
		/// in vehicleData that has no entry yet gets its default, so {"car0":"abc"} yields Car0's
		/// default, and an empty or null map yields all defaults.
		/// </summary>
		private Dictionary<TrafficVehicleType, int> GetParameters(Dictionary<string, string> parameters) {
			Dictionary<TrafficVehicleType, int> vehiclPool = new Dictionary<TrafficVehicleType, int>();
		    if (parameters != null && parameters.Count > 0)
		    {
                foreach (TrafficVehicleType vehicleType in Enum.GetValues(typeof(TrafficVehicleType)))
                {
                    foreach (var pair in parameters)
                    {
                        if (String.Equals(pair.Key, vehicleType.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            int poolSize;
                            if (int.TryParse(pair.Value, out poolSize))
                            {
                                vehiclPool[vehicleType] = poolSize;
                            }
                            else
                            {
                                for (int i = 0; i < this.vehicleData.Count; i++)
                                {
                                    if (this.vehicleData[i].vehicleType == vehicleType)
                                    {
                                        vehiclPool[vehicleType] = this.vehicleData[i].defaultVehiclePool;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
		    }
			for (int i = 0; i < vehicleData.Count; i++) {
				if (!vehiclPool.ContainsKey(vehicleData[i].vehicleType)) {
					vehiclPool.Add(vehicleData[i].vehicleType, vehicleData[i].defaultVehiclePool);
				}
			}
			return vehiclPool;
		}


		/// <summary>
		/// Among pool entries whose class passes ClassSlowerEqual, picks the one with the lowest
		/// devicePerformance value and returns its size; returns 0 when the list is empty or no
		/// entry passes.
		/// </summary>
		private int GetPoolSizeForPerformance(TrafficVehiclePoolData vehicleData) {
			if (vehicleData.vehiclePool.Count > 0) {
				int searchClassIndex = -1;
				for (int i = 0; i < vehicleData.vehiclePool.Count; i++) {
					if (DevicePerformance.Instance.ClassSlowerEqual(vehicleData.vehiclePool[i].devicePerformance))
						{
							if (searchClassIndex == -1)
							{
								searchClassIndex = i;
							}
							else if (vehicleData.vehiclePool[searchClassIndex].devicePerformance > vehicleData.vehiclePool[i].devicePerformance)
							{
								searchClassIndex = i;
							}						
					}
				}
				if (searchClassIndex != -1) {
					return vehicleData.vehiclePool[searchClassIndex].vehiclePoolSize;
				}
			}
			return 0;
		}

		/// <summary>
		/// Each vehicleData entry creates its type's pool size in instances, so two entries of the
		/// same type each create that many. The suffix joins both indices: i = 1, j = 2 gives "
		/// 12".
		/// </summary>
		private void CreateVehiclesPool() {
			Dictionary<TrafficVehicleType, int> vehiclePoolSizes = GetVehiclePoolSizes();
			if (vehiclePoolSizes == null)
			{
				return;
			}
			for (int i = 0; i < vehicleData.Count; i++)
			{
				int poolSize;
				bool success = vehiclePoolSizes.TryGetValue(vehicleData[i].vehicleType, out poolSize);
				if (success) {
					for (int j = 0; j < poolSize; j++) {
						CreateVehicleInstnace(vehicleData[i], " " + i + j);
					}
				}
			}
		}

		/// <summary>
		/// The instance is parented under the manager. The TrafficCarBehaviour may sit on a child,
		/// and that object is disabled and renamed. The path-end callback is wired once here and
		/// stays for the instance's lifetime.
		/// </summary>
		private void CreateVehicleInstnace(TrafficVehiclePoolData trafficVehicleData, string prefix) {
			GameObject instance = Instantiate(trafficVehicleData.vehiclePrefab);
			instance.transform.parent = transform;

			List<TrafficCarBehaviour> vehicleList;
			if (!_vehiclesInstances.TryGetValue((int)trafficVehicleData.vehicleType, out vehicleList)) {
				vehicleList = new List<TrafficCarBehaviour>();
				_vehiclesInstances[(int)trafficVehicleData.vehicleType] = vehicleList;
			}
			TrafficCarBehaviour b = instance.GetComponentInChildren<TrafficCarBehaviour>();
			vehicleList.Add(b);
			b.gameObject.SetActive(false);
			b.gameObject.name += prefix;

			RouteWrapperTraffic_v2 wrapper = b.GetComponent<RouteWrapperTraffic_v2>();
			wrapper.onPathEnd += HandlePathFinished;
		}

		private TrafficCarBehaviour SpawnVehicle(TrafficVehicleType type, SpawnPoint point, TrafficCarBehaviour vehicle = null) {
			// Returns null when the active cap is reached (a car passed in is active already and
			// is not counted against it), the type has no pool, no idle instance is available and
			// none was passed in, or the point or its route data is unusable.
			if (vehicle == null && activeTrafficCars.Count >= maxActiveCars || !_vehiclesInstances.ContainsKey((int)type) ||
				(vehicle == null && _vehiclesInstances[(int)type].Count == 0 || (point == null || trafficRoute.routes[point.RouteId] == null || trafficRoute.routes[point.RouteId].groups.Count == 0 || trafficRoute.routes[point.RouteId].groups[0].points.Count <= point.PointId))) {
				return null;
			}
			// A disabled first group also refuses the spawn.
			if (trafficRoute.routes[point.RouteId].groups[0].Disabled)
			{
				return null;
			}
			TrafficCarBehaviour tb = vehicle;
			if (tb == null) {
				// Takes the first idle instance of the type. For a car passed in, the Remove below
				// does nothing and the Contains check keeps it from being listed twice.
				tb = _vehiclesInstances[(int)type][0];
			}
			_vehiclesInstances[(int)type].Remove(tb);
			if (!activeTrafficCars.Contains(tb)) activeTrafficCars.Add(tb);
			RouteWrapperTraffic_v2 wrapper = tb.GetComponent<RouteWrapperTraffic_v2>();
			// The route is set before Init and activation, so the car is enabled already on its
			// path.
			wrapper.InitRoute(point, trafficRoute.routes[point.RouteId]);
			tb.Init(trafficRoute.routes[point.RouteId].Triggered);
			tb.gameObject.SetActive(true);
			return tb;
		}

		/// <summary>
		/// Returns a car to its type's idle list, creating the list if the type has none, and
		/// lowers its current group's occupancy, clamped at 0. Passing false leaves
		/// activeTrafficCars untouched for callers that are iterating it.
		/// </summary>
		public void DisableVehicle(TrafficCarBehaviour car, bool withRemoveFromActive) {
			List<TrafficCarBehaviour> list;
			if (!_vehiclesInstances.TryGetValue((int)car.vehicleType, out list)) {
				list = new List<TrafficCarBehaviour>();
				_vehiclesInstances[(int)car.vehicleType] = list;
			}
			car.DisableCar();
			// Exact type comparison: a subclass of RouteWrapperTraffic_v2 does not lower the
			// occupancy.
			if (car.RouteWrapper.GetType() == typeof(RouteWrapperTraffic_v2))
			{	
				TrafficLineGroup currentGroup = ((RouteWrapperTraffic_v2)car.RouteWrapper).GetCurrentGroup();
				currentGroup.ObjectsOnGroup = Mathf.Max(0, currentGroup.ObjectsOnGroup - 1);
			}
			list.Add(car);
			if (withRemoveFromActive) {
				activeTrafficCars.Remove(car);
			}
			car.gameObject.SetActive(false);
		}

		private void DisableAllVehicles() {
			for (int i = 0; i < activeTrafficCars.Count; i++) {
				// False keeps the list unchanged during this forward loop; it is cleared once
				// afterwards.
				DisableVehicle(activeTrafficCars[i], false);
			}
			activeTrafficCars.Clear();
			GameStateRecording.NewTrafficCarStateRecorder[] recorders = GetComponentsInChildren<GameStateRecording.NewTrafficCarStateRecorder>();
			for (int i = 0; i < recorders.Length; i++) {
				recorders[i].RestartClear();
			}
		}

		/// <summary>
		/// Order matters: certain points are spawned and removed from the caller's list, optional
		/// points near the player come next, then recorders are reset. The coroutines receive the
		/// remaining list.
		/// </summary>
		public void SpawnVehicles(List<SpawnPoint> points) {
			SpawnOnPoints(points, SpawnType.Certain);
			SpawnOptionalCarsInRange(points);
			GameStateRecording.NewTrafficCarStateRecorder[] recorders = GetComponentsInChildren<GameStateRecording.NewTrafficCarStateRecorder>();
            for (int i = 0; i < recorders.Length; i++) {
            	recorders[i].RestartClear();
            	recorders[i].InitVariables();
            }
            
			StartCoroutine(SpawnOnOptionalPoints(points));
			StartCoroutine(HandleDespawnOnOptionalPoints());
		}

		/// <summary>
		/// Defined-type points go first so their types are taken before random picks drain the
		/// pools. Points are removed even when their spawn fails.
		/// </summary>
		private void SpawnOnPoints(List<SpawnPoint> points, SpawnType spawnType) {
			List<SpawnPoint> spawnList = points.Where(x => x.SpawnType == spawnType && x.PreferedVehicle == PreferedVehicle.Defined && x.data != null).ToList();
			for (int i = 0; i < spawnList.Count; i++) {
				SpawnVehicle(spawnList[i].VehicleType, spawnList[i]);
				points.Remove(spawnList[i]);
			}
			spawnList = points.Where(x => x.SpawnType == spawnType && x.PreferedVehicle == PreferedVehicle.Random && x.data != null).ToList();
			for (int i = 0; i < spawnList.Count; i++) {
				SpawnVehicle(GetRandomAvailableVehicleType(), spawnList[i]);
				points.Remove(spawnList[i]);
			}
		}

		/// <summary>
		/// Initial fill: a point qualifies within the outer radius of the player and outside the
		/// local min box. It is rejected when its route's groups are at the cap, when it passes the
		/// same radius-and-box test for any trailer, or when it is too close to an active car.
		/// </summary>
		private void SpawnOptionalCarsInRange(List<SpawnPoint> points) {
			List<SpawnPoint> spawnList = points.Where(
				x => x.SpawnType == SpawnType.Optional && x.data != null && 
				Vector3.SqrMagnitude(x.data.cachedGlobalPosition - GameManager.Instance.Vehicle.transform.position) < Mathf.Pow(spawnOptionalCarsFromDinstance + spawnOptionalCarsRange, 2)
				&& (Mathf.Abs(GameManager.Instance.Vehicle.transform.InverseTransformPoint(x.data.cachedGlobalPosition).x) > minXSpawnDistance
				    || Mathf.Abs(GameManager.Instance.Vehicle.transform.InverseTransformPoint(x.data.cachedGlobalPosition).z) > minZSpawnDistance)).ToList();
			spawnList = TrafficUtils.ShuffleList(spawnList);
			TrafficCarBehaviour spawnedVehicle = null;
			for (int i = 0; i < spawnList.Count; i++) {
				int objectsInCurrentGroup = trafficRoute.routes[spawnList[i].RouteId].groups[0].ObjectsOnGroup;
				for (int j = 0; j < trafficRoute.routes[spawnList[i].RouteId].groups[0].NextGroups.Count; j++) {
					objectsInCurrentGroup += trafficRoute.routes[spawnList[i].RouteId].groups[0].NextGroups[j].group.ObjectsOnGroup;
				}
				
				// Example: 1 car on the first group and 1 on each of two next groups gives 3,
				// which is not below 3, so the point is skipped.
				bool canBeSpawned = objectsInCurrentGroup < maxCarsPerGroup;
						
				for (int k = 0; GameManager.Instance.Trailers != null && k < GameManager.Instance.Trailers.Length && canBeSpawned != false; k++) {
					if (Vector3.SqrMagnitude(spawnList[i].data.cachedGlobalPosition - GameManager.Instance.Trailers[k].transform.position) < Mathf.Pow(spawnOptionalCarsFromDinstance + spawnOptionalCarsRange, 2) && 
					(Mathf.Abs(GameManager.Instance.Trailers[k].transform.InverseTransformPoint(spawnList[i].data.cachedGlobalPosition).x) > minXSpawnDistance
				    || Mathf.Abs(GameManager.Instance.Trailers[k].transform.InverseTransformPoint(spawnList[i].data.cachedGlobalPosition).z) > minZSpawnDistance)) {
						canBeSpawned = false;
						break;
					}
				}
				
				for (int j = 0; j < activeTrafficCars.Count && canBeSpawned != false; j++)
				{
					if (Vector3.SqrMagnitude(spawnList[i].data.cachedGlobalPosition - activeTrafficCars[j].CarPosition) < spawnDistanceToOtherCars * spawnDistanceToOtherCars)
					{
						canBeSpawned = false;
						break;
					}
				}

				if (!canBeSpawned) {
					continue;
				}

				if (spawnList[i].PreferedVehicle == PreferedVehicle.Defined) {
					spawnedVehicle = SpawnVehicle(spawnList[i].VehicleType, spawnList[i]);
				} else {
					spawnedVehicle = SpawnVehicle(GetRandomAvailableVehicleType(), spawnList[i]);
				}
				
				// A null result ends the whole pass, not just this point.
				if (spawnedVehicle == null) {
					break;
				}
				
			}
		}
		
		/// <summary>
		/// Returns the type with the most idle instances. A tie replaces the current best on a coin
		/// flip, so a later tying type has a 50% chance. With an empty dictionary the result is
		/// Car0.
		/// </summary>
		private TrafficVehicleType GetRandomAvailableVehicleType() {
			TrafficVehicleType maxType = TrafficVehicleType.Car0;
			int maxValue = 0;
			foreach (var keyValue in _vehiclesInstances) {
				if (keyValue.Value.Count > maxValue || (keyValue.Value.Count == maxValue && Random.Range(0, 2) == 0)) {
					maxValue = keyValue.Value.Count;
					maxType = (TrafficVehicleType)keyValue.Key;
				}
			}
			return maxType;
		}

		/// <summary>
		/// Only predefined routes follow RoadEndAction: Loop respawns the same car at its starting
		/// point, passing it in so the active cap does not block it. Other routes, including the
		/// generated optional ones, always despawn the car.
		/// </summary>
		private void HandlePathFinished(TrafficCarBehaviour vehicle, TrafficRoute trafficRoute, SpawnPoint spawnPoint) {
			if (trafficRoute != null && trafficRoute.RouteType == RouteType.Predefined) {
				switch (trafficRoute.RoadEndAction) {
					case RoadEndAction.Despawn:
						DisableVehicle(vehicle, true);
						break;
					case RoadEndAction.Loop:
						SpawnVehicle(vehicle.vehicleType, spawnPoint, vehicle);
						break;
				}
			} else {
				DisableVehicle(vehicle, true);
			}
		}

		/// <summary>
		/// Runs until stopped. It walks a shuffled list of optional points and spawns where a point
		/// lies in the ring around the player. It also checks the group cap, camera visibility, the
		/// ring around any trailer and the gap to other cars. A failed spawn waits half a second.
		/// </summary>
		private IEnumerator SpawnOnOptionalPoints(List<SpawnPoint> points) {
			while (GameStateRecorder.Instance.State != GameStateRecorder.RecorderState.Rewinding && GameManager.Instance.Vehicle == null) {
				yield return null;
			}
			List<SpawnPoint> spawnList;

			spawnList = points.Where(x => x.SpawnType == SpawnType.Optional && x.data != null).ToList();
			if (spawnList.Count == 0) {
				yield break;
			}
			spawnList = TrafficUtils.ShuffleList(spawnList);
			int carsInRange;
			float distanceToSpawn;
			TrafficCarBehaviour spawnedVehicle;
			int i = 0;
			while (true) {
				// Checking pauses while the recorder rewinds or there is no player vehicle.
				while (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding || GameManager.Instance.Vehicle == null) {
					yield return null;
				}
				spawnedVehicle = null;
				distanceToSpawn = Vector3.SqrMagnitude(spawnList[i].data.cachedGlobalPosition - GameManager.Instance.Vehicle.transform.position);
				
				if (distanceToSpawn >= spawnOptionalCarsFromDinstance * spawnOptionalCarsFromDinstance &&
					distanceToSpawn <= Mathf.Pow(spawnOptionalCarsFromDinstance + spawnOptionalCarsRange, 2)) {
					// Guards the route index before the route is read.
					if (trafficRoute.routes.Count > spawnList[i].RouteId) {
						carsInRange = trafficRoute.routes[spawnList[i].RouteId].groups[0].ObjectsOnGroup;
						for (int k = 0; k < trafficRoute.routes[spawnList[i].RouteId].groups[0].NextGroups.Count; k++) {
							carsInRange += trafficRoute.routes[spawnList[i].RouteId].groups[0].NextGroups[k].group.ObjectsOnGroup;
						}
						bool canBeSpawned = carsInRange < maxCarsPerGroup && (spawnCarsInView || !CheckIfCarIsInCamera(spawnList[i].data.cachedGlobalPosition));
						
						for (int j = 0; GameManager.Instance.Trailers != null && j < GameManager.Instance.Trailers.Length && canBeSpawned; j++) {
							distanceToSpawn = Vector3.SqrMagnitude(spawnList[i].data.cachedGlobalPosition - GameManager.Instance.Trailers[j].transform.position);
							if (distanceToSpawn >= spawnOptionalCarsFromDinstance * spawnOptionalCarsFromDinstance && distanceToSpawn <= Mathf.Pow(spawnOptionalCarsFromDinstance + spawnOptionalCarsRange, 2)) {
								canBeSpawned = false;
								break;
							}
						}

						for (int j = 0; j < activeTrafficCars.Count && canBeSpawned; j++)
						{
							if (Vector3.SqrMagnitude(spawnList[i].data.cachedGlobalPosition - activeTrafficCars[j].CarPosition) < spawnDistanceToOtherCars * spawnDistanceToOtherCars)
							{
								canBeSpawned = false;
								break;
							}
						}

						if (canBeSpawned) {
							if (spawnList[i].PreferedVehicle == PreferedVehicle.Defined) {
								spawnedVehicle = SpawnVehicle(spawnList[i].VehicleType, spawnList[i]);
							} else {
								spawnedVehicle = SpawnVehicle(GetRandomAvailableVehicleType(), spawnList[i]);
							}
							if (spawnedVehicle == null) {
								yield return new WaitForSeconds(0.5f);
							}
						}
					}
				}

				i++;
				// At the end of the list the order is reshuffled and a frame passes. Otherwise,
				// with checkPointsPerFrame = 5, a yield follows indices 5, 10 and so on.
				if (i >= spawnList.Count - 1) {
					i = 0;
					spawnList = TrafficUtils.ShuffleList(spawnList);
					yield return null;
				} else if (i % checkPointsPerFrame == 0) {
					yield return null;
				}
			}
		}

		/// <summary>
		/// Walks active cars backward so disabling index i does not shift cars still to visit. The
		/// i &lt; Count check covers the list shrinking while the coroutine yields. Only cars that
		/// started from an optional point are despawned.
		/// </summary>
		private IEnumerator HandleDespawnOnOptionalPoints() {
			while (GameStateRecorder.Instance.State != GameStateRecorder.RecorderState.Rewinding && GameManager.Instance.Vehicle == null) {
				yield return null;
			}
			while (true) {
				for (int i = activeTrafficCars.Count - 1; i >= 0 && i < activeTrafficCars.Count; i--) {
					while (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding || GameManager.Instance.Vehicle == null) {
						yield return null;
					}
					if (activeTrafficCars[i] != null && activeTrafficCars[i].RouteWrapper != null && (activeTrafficCars[i].RouteWrapper as RouteWrapperTraffic_v2).StartingSpawnPoint != null) {
						if (GameManager.Instance.Vehicle != null && (activeTrafficCars[i].RouteWrapper as RouteWrapperTraffic_v2).StartingSpawnPoint.SpawnType == SpawnType.Optional && 
						    Vector3.SqrMagnitude(activeTrafficCars[i].CarPosition - GameManager.Instance.Vehicle.transform.position) >= despawnDistance * despawnDistance) {

							// A car is removed only when it has no body or its body is not
							// visible, so cars still on screen stay.
							if (activeTrafficCars[i].CarBody == null || !activeTrafficCars[i].CarBody.visible)
							{
								DisableVehicle(activeTrafficCars[i], true);
								yield return null;
							}
						}
						if (i % checkPointsPerFrame == 0) {
							yield return null;
						}
					}
				}
				yield return null;
			}
		}

		private bool CheckIfCarIsInCamera(Vector3 pos) {
			Camera currentCamToCheck = null;
			// The cabin camera is checked in cabin view; every other view uses the car camera.
			if (CameraSettingsManager.Instance.CurrentCamType == ParkingGame.Cameras.CameraType.Cabin) {
				currentCamToCheck = CameraSettingsManager.Instance.CabCamera;
			} else {
				currentCamToCheck = CameraSettingsManager.Instance.CarCamera.camera;
			}
			var viewportPoint = currentCamToCheck.WorldToViewportPoint(pos);
			// Inside means strictly within the 0 to 1 viewport range on x and y.
			return (viewportPoint.x > 0 && viewportPoint.x < 1 && viewportPoint.y > 0 && viewportPoint.y < 1);
		}

		/// <summary>
		/// Moves a car between the idle and active collections from outside the manager. The car's
		/// type must already have an idle list; otherwise the dictionary indexer throws
		/// KeyNotFoundException.
		/// </summary>
		public void UpdateVehicleStatus(TrafficCarBehaviour car, bool active) {
			if (active) {
				if (!activeTrafficCars.Contains(car)) {
					activeTrafficCars.Add(car);
				}
				_vehiclesInstances[(int) car.vehicleType].Remove(car);
			} else {
				if (!_vehiclesInstances[(int) car.vehicleType].Contains(car)) {
					_vehiclesInstances[(int) car.vehicleType].Add(car);
				}
				activeTrafficCars.Remove(car);
			}
		}
		
		public AudioClip GetRandomCarHornAudio() {
			if(carHorn == null || carHorn.Length == 0) {
				return null;
			}
			
			// The integer overload's upper bound is exclusive, so the index runs from 0 to Length
			// - 1.
			var index = UnityEngine.Random.Range(0, carHorn.Length);
			return carHorn[index];
		}
	}
}
