/*
 * Keeps a pool of pedestrian objects and moves each one between an idle list and ActivePedestrians
 * as the player's vehicle drives through a level. Awake builds the pool from pedestrianData and
 * subscribes to GameManager events. When a vehicle loads, any running pedestrians are first
 * cleared, pavement spawn points are gathered, and an initial batch is placed. Two coroutines then
 * keep filling a ring of points around the vehicle and returning distant or crashed pedestrians
 * that are out of sight. Both coroutines wait while the state recorder rewinds or no vehicle
 * exists, and a finished game stops them and returns every active pedestrian.
 */
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Traffic_v2.Pool;
using GameStateRecording;

namespace ParkingGame.Traffic_v2
{
    public class PedestrianManager : MonoBehaviour
    {
        private static PedestrianManager _instance;
        /// <summary>
        /// Lazily finds a PedestrianManager in the scene and caches it; returns null if none
        /// exists. Because of Unity's overloaded equality, a destroyed cached instance compares
        /// equal to null and the scene is searched again.
        /// </summary>
        public static PedestrianManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<PedestrianManager>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Indexed by TrafficPointData.groupId in the spawn code, so every spawn point's groupId
        /// must be a valid index into this list.
        /// </summary>
        public List<TrafficLineGroup> TrafficGroups { get; private set; }
        public List<PedestrianBehaviour> ActivePedestrians { get; private set; }
        public List<TrafficPointData> SpawnPoints { get; private set; }

        [HideInInspector] public TrafficRouteContainer trafficRoute;

        /// <summary>
        /// Read only by CreatePool in Awake, so the pool size is fixed once Awake has run.
        /// </summary>
        [HideInInspector] public List<PedestrianPoolData> pedestrianData = new List<PedestrianPoolData>();

        /// <summary>
        /// Distances are in world units and compared as squares. With the defaults, points spawn in
        /// a ring from 100 to 150 units from the vehicle (squared 10000 to 22500), and pedestrians
        /// become despawn candidates beyond 200 units (squared 40000).
        /// </summary>
        public float spawnFromDinstance = 100f;
        public float spawnRange = 50f;
        public float spawnDistanceToOthePedestrians = 5f;
        public float despawnDistance = 200f;

        /// <summary>
        /// Number of loop indices each coroutine processes before yielding a frame.
        /// </summary>
        public int checkPointsPerFrame = 5;
        /// <summary>
        /// Upper bound compared against a group's ObjectsOnGroup; spawning on a point is refused
        /// once its group has reached this count.
        /// </summary>
        public int maxPedestriansOnGroup = 3;

        /// <summary>
        /// Idle pool. A pedestrian is kept in either this list or ActivePedestrians, and the
        /// methods below move it between the two.
        /// </summary>
        private List<PedestrianBehaviour> _pedestrianInstances = new List<PedestrianBehaviour>();

        /// <summary>
        /// The lists must exist before CreatePool fills the pool and before any event can fire.
        /// GameManager.Instance must already be available here.
        /// </summary>
        private void Awake()
        {
            ActivePedestrians = new List<PedestrianBehaviour>();
            SpawnPoints = new List<TrafficPointData>();

            TrafficGroups = new List<TrafficLineGroup>();

            CreatePool();

            GameManager.Instance.VehicleLoaded += HandleLevelLoaded;
            GameManager.Instance.GameFinished += HandleGameFinished;
        }

        /// <summary>
        /// Calls HandleGameFinished first, so coroutines from an earlier load are stopped and
        /// active pedestrians are returned before new ones spawn. Spawn points are only collected
        /// again while the state is LoadingLevel; otherwise the previous list is reused.
        /// </summary>
        private void HandleLevelLoaded()
        {
            HandleGameFinished();

            if(GameManager.Instance.GameState == GameState.LoadingLevel)
            {
                SpawnPoints.Clear();
                SpawnPoints = CollectSpawnPoints();
            }

            if (SpawnPoints.Count > 0)
            {
                SpawnPedestrians(SpawnPoints);
            }
        }

        private void OnDestroy()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;
                GameManager.Instance.GameFinished -= HandleGameFinished;
            }

            StopAllCoroutines();
        }

        /// <summary>
        /// Stops both spawn and despawn coroutines before returning pedestrians, so neither can act
        /// on the lists while they are being cleared.
        /// </summary>
        private void HandleGameFinished()
        {
            StopAllCoroutines();

            if (ActivePedestrians.Count > 0)
            {
                DisableAllPedestrians();
            }
        }

        /// <summary>
        /// Marks each group as disabled when the route container lists its GUID, then takes the
        /// points of every pavement group that is neither CachedForOptional nor disabled. The first
        /// and last points of a group are skipped. For example, a group with five points adds
        /// indices 1 to 3, and a group with two points adds none. Returns an empty list when no
        /// TrafficRouteContainer is found.
        /// </summary>
        private List<TrafficPointData> CollectSpawnPoints()
        {
            List<TrafficPointData> points = new List<TrafficPointData>();

            // collecting pavement/sidewalk points

            trafficRoute = FindObjectOfType<TrafficRouteContainer>();

            if(trafficRoute != null)
            {
                for (int i = 0; i < TrafficGroups.Count; i++)
                    TrafficGroups[i].Disabled = trafficRoute.disabledGroups.Contains(TrafficGroups[i].GUID);

                for (int i = 0; i < TrafficGroups.Count; i++)
                {
                    if (TrafficGroups[i].pointType != PointType.Pavement ||
                        TrafficGroups[i].CachedForOptional ||
                        TrafficGroups[i].Disabled)
                        continue;

                    for (int j = 1; j < TrafficGroups[i].points.Count - 1; j++)
                    {
                        points.Add(TrafficGroups[i].points[j]);
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Picks a pool size for each entry. It starts from defaultPedestrianPool. An override
        /// whose devicePerformance equals the device class wins outright. Failing that, the
        /// highest-rated override that does not exceed the class is used. Example: device class 2
        /// with overrides rated 0, 1 and 3 uses the size rated 1. If every override is rated above
        /// the class, the default stays.
        /// </summary>
        private void CreatePool()
        {
            for (int pedestrianDataIndex = 0; pedestrianDataIndex < pedestrianData.Count; pedestrianDataIndex++)
            {
                int poolSize = pedestrianData[pedestrianDataIndex].defaultPedestrianPool;

                if (pedestrianData[pedestrianDataIndex].pedestrianPool != null)
                {
                    int devicePerformanceClass = (int)Performance.DevicePerformance.Instance.PerformanceClass;
                    int perfromanceRate = -1;

                    for (int i = 0; i < pedestrianData[pedestrianDataIndex].pedestrianPool.Count; i++)
                    {
                        int newPerformanceRate = (int)pedestrianData[pedestrianDataIndex].pedestrianPool[i].devicePerformance;

                        if (newPerformanceRate == devicePerformanceClass)
                        {
                            poolSize = pedestrianData[pedestrianDataIndex].pedestrianPool[i].pedestrianPoolSize;
                            break;
                        }
                        else if (newPerformanceRate <= devicePerformanceClass &&
                                 newPerformanceRate >= perfromanceRate)
                        {
                            perfromanceRate = newPerformanceRate;
                            poolSize = pedestrianData[pedestrianDataIndex].pedestrianPool[i].pedestrianPoolSize;
                        }
                    }
                }

                // The suffix is built by string concatenation. Entry index 1 with i = 12 gives "
                // 112".
                for (int i = 0; i < poolSize; i++)
                {
                    CreatePedestrianInstnace(pedestrianData[pedestrianDataIndex], " " + pedestrianDataIndex + i);
                }
            }
        }

        /// <summary>
        /// The PedestrianBehaviour can sit on a child of the instantiated prefab. Only that
        /// behaviour's GameObject is deactivated and pooled, while the prefab root stays parented
        /// under this manager.
        /// </summary>
        private void CreatePedestrianInstnace(PedestrianPoolData poolData, string prefix)
        {
            GameObject go = Instantiate(poolData.pedestrianPrefab);
            go.transform.parent = transform;
            PedestrianBehaviour pb = go.GetComponentInChildren<PedestrianBehaviour>();
            _pedestrianInstances.Add(pb);
            pb.gameObject.SetActive(false);
            pb.gameObject.name += prefix;
        }

        /// <summary>
        /// Uses the given pedestrian, or else the first idle one. Returns null only when the pool
        /// is empty and none was given. Callers treat null as "pool exhausted".
        /// </summary>
        private PedestrianBehaviour SpawnPedestrian(TrafficPointData point, PedestrianBehaviour pedestrian = null)
        {
            if (_pedestrianInstances.Count == 0 && pedestrian == null)
                return null;

            PedestrianBehaviour pedestrianInstance = pedestrian;

            if (pedestrianInstance == null)
                pedestrianInstance = _pedestrianInstances[0];

            _pedestrianInstances.Remove(pedestrianInstance);
            ActivePedestrians.Add(pedestrianInstance);
            pedestrianInstance.Init(point);

            return pedestrianInstance;
        }

        /// <summary>
        /// Adds the pedestrian to the pool without a duplicate check. DisableAllPedestrians passes
        /// false and clears the list itself afterwards, because removing entries inside its forward
        /// loop would skip every second one.
        /// </summary>
        public void DisablePedestrian(PedestrianBehaviour pedestrian, bool withRemoveFromActive)
        {
            pedestrian.DisablePedestrian();
            _pedestrianInstances.Add(pedestrian);
            if (withRemoveFromActive)
                ActivePedestrians.Remove(pedestrian);
            pedestrian.gameObject.SetActive(false);
        }

        private void DisableAllPedestrians()
        {
            for (int i = 0; i < ActivePedestrians.Count; i++)
            {
                DisablePedestrian(ActivePedestrians[i], false);
            }
            ActivePedestrians.Clear();
        }

        /// <summary>
        /// GetComponentsInChildren without arguments skips inactive GameObjects, so only recorders
        /// on currently active children are reset. The immediate batch fills the ring at once, and
        /// the coroutines then keep it filled over time.
        /// </summary>
        public void SpawnPedestrians(List<TrafficPointData> points)
        {
            PedestrianStateRecorder[] allPedestrians = GetComponentsInChildren<PedestrianStateRecorder>();

            for (int i = 0; i < allPedestrians.Length; i++)
            {
                allPedestrians[i].RestartClear();
                allPedestrians[i].InitVariables();
            }

            SpawnPedestriansInRange(points);
            StartCoroutine(SpawnPedestriansProcess(points));
            StartCoroutine(DespawnPedestriansProcess());
        }

        private void SpawnPedestriansInRange(List<TrafficPointData> points)
        {
            // Unlike the coroutine, this filter has only the outer radius, so points closer than
            // spawnFromDinstance are also accepted for the initial batch.
            List<TrafficPointData> tempPoints = points.Where(x => (Vector3.SqrMagnitude(x.cachedGlobalPosition - GameManager.Instance.Vehicle.transform.position) < Mathf.Pow(spawnFromDinstance + spawnRange, 2))).ToList();

            tempPoints = TrafficUtils.ShuffleList(tempPoints);

            for (int i = 0; i < tempPoints.Count; i++)
            {
                if (TrafficGroups[tempPoints[i].groupId].ObjectsOnGroup >= maxPedestriansOnGroup)
                    continue;

                bool allowSpawnPedestrian = true;

                // Rejects a point when its distance to any trailer falls inside the same ring used
                // for the vehicle. The loop is skipped when Trailers is null.
                for (int j = 0; GameManager.Instance.Trailers != null && j < GameManager.Instance.Trailers.Length && allowSpawnPedestrian != false; j++)
                {
                    float newDistance = Vector3.SqrMagnitude(tempPoints[i].cachedGlobalPosition - GameManager.Instance.Trailers[j].transform.position);

                    if (newDistance >= spawnFromDinstance * spawnFromDinstance &&
                        newDistance <= Mathf.Pow(spawnFromDinstance + spawnRange, 2))
                    {
                        allowSpawnPedestrian = false;
                        break;
                    }
                }

                // Keeps new pedestrians at least spawnDistanceToOthePedestrians apart from every
                // active one.
                for (int j = 0; j < ActivePedestrians.Count && allowSpawnPedestrian != false; j++)
                {
                    if (Vector3.SqrMagnitude(tempPoints[i].cachedGlobalPosition - ActivePedestrians[j].PedestrianPosition) < spawnDistanceToOthePedestrians * spawnDistanceToOthePedestrians)
                    {
                        allowSpawnPedestrian = false;
                        break;
                    }
                }

                if (!allowSpawnPedestrian)
                    continue;

                // A null result means the pool is empty, so no later point could spawn either.
                if (SpawnPedestrian(tempPoints[i]) == null)
                    break;
            }

        }

        /// <summary>
        /// Walks the shuffled points and checks checkPointsPerFrame indices per frame. It spawns
        /// only at points inside the ring that pass the group cap, trailer and spacing checks. A
        /// successful spawn yields one frame, and an empty pool waits 0.5 seconds. The loop never
        /// ends by itself; StopAllCoroutines ends it.
        /// </summary>
        private IEnumerator SpawnPedestriansProcess(List<TrafficPointData> points)
        {
            if (points.Count == 0)
                yield break;

            List<TrafficPointData> tempPoints = TrafficUtils.ShuffleList(points);

            yield return null;

            int i = 0;

            while (i >= 0)
            {
                // The continue skips i++, so the same point is retried once rewinding ends or a
                // vehicle exists.
                if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding || GameManager.Instance.Vehicle == null)
                {
                    yield return null;
                    continue;
                }
                else
                {
                    float distanceToPlayer = Vector3.SqrMagnitude(tempPoints[i].cachedGlobalPosition - GameManager.Instance.Vehicle.transform.position);
                    if (distanceToPlayer >= spawnFromDinstance * spawnFromDinstance &&
                    distanceToPlayer <= Mathf.Pow(spawnFromDinstance + spawnRange, 2))
                    {
                        bool allowSpawnPedestrian = TrafficGroups[tempPoints[i].groupId].ObjectsOnGroup < maxPedestriansOnGroup;

                        for (int j = 0; GameManager.Instance.Trailers != null && j < GameManager.Instance.Trailers.Length && allowSpawnPedestrian != false; j++)
                        {
                            distanceToPlayer = Vector3.SqrMagnitude(tempPoints[i].cachedGlobalPosition - GameManager.Instance.Trailers[j].transform.position);

                            if (distanceToPlayer >= spawnFromDinstance * spawnFromDinstance &&
                                distanceToPlayer <= Mathf.Pow(spawnFromDinstance + spawnRange, 2))
                            {
                                allowSpawnPedestrian = false;
                                break;
                            }
                        }

                        for (int j = 0; j < ActivePedestrians.Count && allowSpawnPedestrian != false; j++)
                        {
                            if (Vector3.SqrMagnitude(tempPoints[i].cachedGlobalPosition - ActivePedestrians[j].PedestrianPosition) < spawnDistanceToOthePedestrians * spawnDistanceToOthePedestrians)
                            {
                                allowSpawnPedestrian = false;
                                break;
                            }
                        }

                        if (allowSpawnPedestrian)
                        {
                            if (SpawnPedestrian(tempPoints[i]) == null)
                            {
                                yield return new WaitForSeconds(0.5f);
                            }
                            else
                            {
                                yield return null;
                            }
                        }
                    }
                }
                i++;
                // Wraps to the start and reshuffles. For a single-point list, i becomes 1 and is
                // reset at once.
                if (i >= tempPoints.Count - 1)
                {
                    i = 0;

                    yield return null;

                    tempPoints = TrafficUtils.ShuffleList(tempPoints);

                    yield return null;
                }
                else if (i % checkPointsPerFrame == 0)
                    yield return null;
            }
        }

        /// <summary>
        /// Walks ActivePedestrians backwards and returns at most one pedestrian per pass, then
        /// waits a frame before the next pass.
        /// </summary>
        private IEnumerator DespawnPedestriansProcess()
        {
            yield return null;

            while (true)
            {
                if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding || GameManager.Instance.Vehicle == null)
                {
                    yield return null;
                    continue;
                }

                // The i < Count test guards against the list having shrunk during a yield, for
                // example through UpdatePedestrianStatus or HandleGameFinished.
                for (int i = ActivePedestrians.Count - 1; i >= 0 && i < ActivePedestrians.Count; i--)
                {
                    if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding || ActivePedestrians[i] == null)
                        break;

                    // && binds tighter than ||, so a Crashed pedestrian is a candidate at any
                    // distance.
                    if (GameManager.Instance.Vehicle != null &&
                        Vector3.SqrMagnitude(ActivePedestrians[i].PedestrianPosition - GameManager.Instance.Vehicle.transform.position) >= despawnDistance * despawnDistance || ActivePedestrians[i].Crashed)
                    {
                        // A candidate leaves only when it is not Visible and more than 3 units of
                        // ElapsedTime have passed since its InvisibleStartTime; otherwise it stays
                        // active and is checked again on a later pass.
                        if(!ActivePedestrians[i].Visible && GameManager.Instance.ElapsedTime - ActivePedestrians[i].InvisibleStartTime > 3)
                        {
                            DisablePedestrian(ActivePedestrians[i], true);
                            // Disabling removes the entry from ActivePedestrians, so the pass ends
                            // here rather than continuing with indices that may have shifted.
                            break;
                        }
                    }

                    // With the default of 5, the loop yields after indices 5 and 0 and after every
                    // other multiple of 5.
                    if (i % checkPointsPerFrame == 0)
                        yield return null;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Keeps the two lists consistent when a pedestrian's state is changed from outside. The
        /// Contains checks prevent duplicate entries, but neither Init nor the GameObject's active
        /// state is touched here.
        /// </summary>
        public void UpdatePedestrianStatus(PedestrianBehaviour pedestrian, bool active)
        {
            if (active)
            {
                if (!ActivePedestrians.Contains(pedestrian))
                    ActivePedestrians.Add(pedestrian);
                _pedestrianInstances.Remove(pedestrian);
            }
            else
            {
                if (!_pedestrianInstances.Contains(pedestrian))
                    _pedestrianInstances.Add(pedestrian);
                ActivePedestrians.Remove(pedestrian);
            }
            
        }
    }
}
