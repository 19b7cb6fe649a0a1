using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Main instance for the Map functionalities. The class finds objects registered in the radar which should be displayed
/// on the map and associates a pointer to them.
/// </summary>
public class MRMap : MonoBehaviour
{
    /// <summary>
    /// The array of prefabs which can be used as radar pointers
    /// </summary>
    public List<MapHelperClass> pointersPrefabs = new List<MapHelperClass>();

    /// <summary>
    /// The array of objects to be detected
    /// </summary>
    public List<MRObjectDetectedOnRadar> objectsToDetect = new List<MRObjectDetectedOnRadar>();

    /// <summary>
    /// Kept parallel to objectsToDetect: each registered ENEMY or TARGET object adds one pointer,
    /// and the last entries of both lists belong together.
    /// </summary>
    private List<MRRadarPointer> onMapPointers = new List<MRRadarPointer>();
    private static MRMap _instance;
    public Transform cameraTransform;
    public Transform mapTransform;

    /// <summary>
    /// Singleton instance of the Map
    /// </summary>
    public static MRMap Instance
    {
        get
        {
            if (_instance == null)
            {
                // Unity's overloaded null check also counts a destroyed map as null, so it is
                // searched for again; callers must handle a null result.
                _instance = FindObjectOfType(typeof(MRMap)) as MRMap;
                if (_instance == null)
                {
                    Debug.LogWarning("[MRMap] : Can't find Map instance!");
                    return null;
                }
            }

            return _instance;
        }
    }

    private void Awake()
    {
        // Awake may run before GameManager exists; in that case the event subscriptions wait for
        // InstanceInit.
        if (ParkingGame.Gameplay.GameManager.Instance == null)
        {
            ParkingGame.Gameplay.GameManager.InstanceInit += HandleInstanceInit;
        }
        else
        {
            HandleInstanceInit();
        }
    }

    private void OnDestroy()
    {
        ParkingGame.Gameplay.GameManager.InstanceInit -= HandleInstanceInit;

        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameRestart;
        }
    }

    #region Handlers

    /// <summary>
    /// Called when the instance of GameManager is initializeds
    /// </summary>
    private void HandleInstanceInit()
    {
        ParkingGame.Gameplay.GameManager.InstanceInit -= HandleInstanceInit;
        ParkingGame.Gameplay.GameManager.Instance.LevelLoaded += HandleLevelLoaded;
        ParkingGame.Gameplay.GameManager.Instance.GameRestart += HandleGameRestart;
    }

    /// <summary>
    /// Called when the game restarts.
    /// </summary>
    private void HandleGameRestart()
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>> LEVEL RESTART");
    }

    /// <summary>
    /// Called when the level is loaded.
    /// </summary>
    private void HandleLevelLoaded()
    {
    }
    #endregion

    /// <summary>
    /// Adds the object into the list of objects to be detected on map and instantiates
    /// a pointer to represent it on the Radar. The pointer will be displayed on a specific
    /// position on the map.
    /// </summary>
    /// <param name="obj">Object to be detected.</param>
    public void RegisterObject(MRObjectDetectedOnRadar obj)
    {
        if (!objectsToDetect.Contains(obj))
        {
            objectsToDetect.Add(obj);
            MRRadarPointer pointerPrefab;
            //Depending on the type on object, we set a particular pointer to represent an enemy or a target
            if (objectsToDetect[objectsToDetect.Count - 1].objectType == Radar3DObjectType.ENEMY)
            {
                // Find returns null when no helper entry has this type, and reading pointerPrefab
                // then throws, so pointersPrefabs needs one entry per type that is used.
                pointerPrefab = pointersPrefabs.Find(o => o.objectType == Radar3DObjectType.ENEMY).pointerPrefab;
                onMapPointers.Add(Instantiate(pointerPrefab));
            }

            if (objectsToDetect[objectsToDetect.Count - 1].objectType == Radar3DObjectType.TARGET)
            {
                pointerPrefab = pointersPrefabs.Find(o => o.objectType == Radar3DObjectType.TARGET).pointerPrefab;
                onMapPointers.Add(Instantiate(pointerPrefab));
            }
            pointerPrefab = null;
            //Links the pointer instance to the object to be represented
            onMapPointers[onMapPointers.Count - 1].ObjectPointed = objectsToDetect[objectsToDetect.Count - 1];
            //Positions the pointer on the map
            onMapPointers[onMapPointers.Count - 1].transform.position = new Vector3(onMapPointers[onMapPointers.Count - 1].ObjectPointed.transform.position.x, mapTransform.position.y + 1f, onMapPointers[onMapPointers.Count - 1].ObjectPointed.transform.position.z);
            //Parents the pointer to the MapManager instance
            onMapPointers[onMapPointers.Count - 1].transform.parent = mapTransform;
        }
    }

    /// <summary>
    /// Removes the object from the list of objects to be detected on map and the pointer associated to it.
    /// </summary>
    /// <param name="obj">Object to remove.</param>
    public void UnregisterObject(MRObjectDetectedOnRadar obj)
    {
        // The pointer is found by the object it points at, so removing objects in any order
        // removes the right pointer.
        MRRadarPointer target = onMapPointers.Find(x => x.ObjectPointed == obj);
        if (target != null)
        {
            onMapPointers.Remove(target);
        }
        if (objectsToDetect.Contains(obj))
        {
            objectsToDetect.Remove(obj);
        }
        if (target != null)
        {
            // Unity's null check skips a pointer whose GameObject is already destroyed, which can
            // happen during scene teardown.
            if (target.gameObject != null)
            {
                Destroy(target.gameObject);
            }
        }
    }

    #region Helper class
    //Helper class for to set up prefabs on the MRRadar singleton instance
    [System.Serializable]
    public class MapHelperClass
    {
        /// <summary>
        /// Each type should appear once; Find always uses the first entry with that type.
        /// </summary>
        public Radar3DObjectType objectType;
        public MRRadarPointer pointerPrefab;
    }
    #endregion
}
