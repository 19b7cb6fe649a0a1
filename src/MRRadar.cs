using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Main behavior instance for the Radar. Finds objects registered in the class to add them to the
/// list of objects to detect on the radar.
/// </summary>
public class MRRadar : MonoBehaviour
{
    private static MRRadar _instance;
    private Transform thisTransform;
    /// <summary>
    /// Kept as a field so the radar can be rotated every physics step without making a new vector
    /// each time.
    /// </summary>
    private Vector3 targetEulerAngles;

    private bool levelInitialized;
    private bool playerInitialized;

    /// <summary>
    ///  Prefabs reference
    /// </summary>
    public MRRadarPointer enemyRadarObject;
    /// <summary>
    /// The prefab used for TARGET objects, while enemyRadarObject is used for ENEMY objects.
    /// </summary>
    public MRRadarPointer targetRadarObject;

    /// <summary>
    ///  Player reference
    /// </summary>
    public Transform player;

    /// <summary>
    /// The dots parent.
    /// </summary>
    public Transform dotsParent;

    /// <summary>
    /// List of declutter radar dots for both, enemies and targets.
    /// </summary>
    private List<MRRadarPointer> radarDots = new List<MRRadarPointer>();

    /// <summary>
    /// Scale of the dots on the radar.
    /// </summary>
    public float mapScale = 1.0f;

    /// <summary>
    /// The radar distance.
    /// </summary>
    public float radarDistance = 20f;

    /// <summary>
    /// List of objects to be detected on radar
    /// </summary>
    public List<MRObjectDetectedOnRadar> objectsToDetect = new List<MRObjectDetectedOnRadar>();

    /// <summary>
    /// Main instance of this class.
    /// </summary>
    public static MRRadar Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MRRadar)) as MRRadar;
                if (_instance == null)
                {
                    Debug.LogWarning("[MRRadar] : Can't find Radar instance!");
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
            ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
            ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameRestart;
        }
    }

    /// <summary>
    /// Sets player's orientation and each dot's position on Radar calling SetDotPosition method. 
    /// </summary>
    private void FixedUpdate()
    {
        // Needs both the level and the vehicle loaded; thisTransform is only set once a level has
        // loaded.
        if (levelInitialized && playerInitialized)
        {
            if (player != null)
            {
                //Simply rotate the radar to be always aligned with player's forward vector with Z direction on positive axis.
                targetEulerAngles.Set(0, 0, player.eulerAngles.y); 
                // Rotating the radar about z by the player's yaw turns every dot under dotsParent,
                // so dot offsets can stay in world directions.
                thisTransform.eulerAngles = targetEulerAngles;
                //Set all dots position
                for (int i = 0; i < radarDots.Count; i++)
                {
                    SetDotPosition(radarDots[i]);
                }
            }
        }
    }

    #region Handlers

    /// <summary>
    /// Handler which called when game manager instance is initialized.
    /// </summary>
    private void HandleInstanceInit()
    {
        // Unsubscribes itself so it runs only once, whether GameManager existed at Awake or came
        // later.
        ParkingGame.Gameplay.GameManager.InstanceInit -= HandleInstanceInit;
        ParkingGame.Gameplay.GameManager.Instance.LevelLoaded += HandleLevelLoaded;
        ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
        ParkingGame.Gameplay.GameManager.Instance.GameRestart += HandleGameRestart;
    }

    /// <summary>
    /// Handler which called when level has loaded.
    /// Set dots parent and reposition zero it's local position. 
    /// </summary>
    private void HandleLevelLoaded()
    {
        thisTransform = transform;
        // dotsParent is moved under the radar so it turns with the radar each step.
        dotsParent.parent = transform;
        dotsParent.localPosition = Vector3.zero;
        levelInitialized = true;
    }

    /// <summary>
    /// Handler which called when vehicle has loaded.
    /// Set the playe reference. 
    /// </summary>
    private void HandleVehicleLoaded()
    {
        player = ParkingGame.Gameplay.GameManager.Instance.Vehicle.transform;
        playerInitialized = true;
    }

    /// <summary>
    /// Handler which called when game has restarted.
    /// </summary>
    private void HandleGameRestart()
    {
        // Both flags are cleared so FixedUpdate pauses until the next level load and vehicle load
        // set them again.
        playerInitialized = false;
        levelInitialized = false;
        player = null;
    }
    #endregion

    /// <summary>
    /// Sets the dots position in a determinate distance regarding to the player's distance to the pointed object.
    /// </summary>
    /// <param name="radarDot">Radar dot representing on only one object.</param>
	void SetDotPosition(MRRadarPointer radarDot)
    {
        Vector3 pos = Vector3.zero;
        // Only x and z are used, so height differences do not change direction or distance.
        Vector2 a = new Vector2(player.position.x, player.position.z);
        Vector2 b = new Vector2(radarDot.ObjectPointed.transform.position.x, radarDot.ObjectPointed.transform.position.z);
        // The dot sits at a fixed radius of mapScale in the target's direction: a target at (3, 4)
        // from the player gives direction (0.6, 0.8) and, with mapScale 1, local position (0.6,
        // 0.8, -1).
        Vector2 dir = (b - a).normalized;
        float distance = Vector2.Distance(b, a);

        pos = dir * mapScale;
        // Local z of -1 puts the dot in front of the radar face along its local z axis.
        pos.Set(pos.x, pos.y, -1);
        radarDot.transform.localPosition = pos;
        
        // Dots are hidden within radarDistance and shown beyond it; with the default of 20, a
        // target 25 units away is shown.
        if (distance <= radarDistance)
        {
            // Only the first renderer's state is checked, so all renderers are expected to be
            // switched together; this avoids setting them every step.
            if (radarDot.pointerRenderers.Length > 0 && radarDot.pointerRenderers[0].enabled)
            {
                for (int i = 0; i <= radarDot.pointerRenderers.Length - 1; i++)
                {
                    radarDot.pointerRenderers[i].GetComponent<Renderer>().enabled = false;
                }
            }
        }
        else
        {
            if (radarDot.pointerRenderers.Length > 0 && !radarDot.pointerRenderers[0].enabled)
            {
                for (int i = 0; i <= radarDot.pointerRenderers.Length - 1; i++)
                {
                    radarDot.pointerRenderers[i].GetComponent<Renderer>().enabled = true;
                }
            }
        }

    }

    /// <summary>
    /// Adds the object into the list of objects to be detected on Radar and instantiates
    /// a radar dot to represents it o the Radar. The dot will be displayed on a specific
    /// position within the Radar.
    /// </summary>
    /// <param name="obj">Object to be detected.</param>
    public void RegisterObject(MRObjectDetectedOnRadar obj)
    {
        Debug.Log(" >>>>>>>>> RADAR REGISTER: " + obj.name);
        // Only objects marked alwaysShowOnRadar get a dot; others are ignored here even when
        // registered.
        if (obj.alwaysShowOnRadar && !objectsToDetect.Contains(obj))
        {
            objectsToDetect.Add(obj);
            //Depending on the type on object, we set a particular prefab to instantiate for the Radar representation
            //of the object
            if (objectsToDetect[objectsToDetect.Count - 1].objectType == Radar3DObjectType.ENEMY)
            {
                // Types other than ENEMY and TARGET add no dot, and the lines below would then act
                // on the last dot already in the list.
                radarDots.Add(Instantiate(enemyRadarObject));
            }

            if (objectsToDetect[objectsToDetect.Count - 1].objectType == Radar3DObjectType.TARGET)
            {
                radarDots.Add(Instantiate(targetRadarObject));
            }
            //Parent the dot to the dots parent
            radarDots[radarDots.Count - 1].transform.parent = dotsParent;
            //Zeroes the dot's local position
            radarDots[radarDots.Count - 1].transform.localPosition = Vector3.zero;
            //Links the dot instance to the object to be represented
            radarDots[radarDots.Count - 1].ObjectPointed = objectsToDetect[objectsToDetect.Count - 1];
            //Sets up the dot not to update it's object position within the radar area.
            radarDots[radarDots.Count - 1].AllowUpdatePosition(false);
        }
    }

    /// <summary>
    /// Removes the object from the list of objects to be detected on radar and the pointer/dot associated to it. 
    /// </summary>
    /// <param name="obj">Object to remove.</param>
    public void UnregisterObject(MRObjectDetectedOnRadar obj)
    {
        // The dot is found by the object it points at, so removing objects in any order removes
        // the right dot.
        MRRadarPointer target = radarDots.Find(x => x.ObjectPointed == obj);
        if (target != null)
        {
            radarDots.Remove(target);
        }
        if (objectsToDetect.Contains(obj))
        {
            objectsToDetect.Remove(obj);
        }
        if (target != null)
        {
            // Unity's null check skips a dot whose GameObject is already destroyed, which can
            // happen during scene teardown.
            if (target.gameObject != null)
            {
                Destroy(target.gameObject);
            }
        }
    }
}
