/*
 * Shows one tappable store link for an app, choosing the app for the current game mode or, if that
 * app is installed, a random app that is not installed. Awake wires each collider's touch-up to
 * open the chosen app in the store and hides all links, and they are hidden again on every level
 * load. ShowElement must run before a tap, because the touch handler reads the object it selected.
 */
using System.Linq;
using UnityEngine;
using ParkingGame.Gameplay;
using Settings;

public class ShowInMode : MonoBehaviour
{
    /// <summary>
    /// All seven defaults use the single-argument constructor, so each of their modes is
    /// GameMode.Required.
    /// </summary>
    public ModeObject[] objects = new ModeObject[]
    {
        new ModeObject("APP_ID_1"),        new ModeObject("APP_ID_2"),        new ModeObject("APP_ID_3"),        new ModeObject("APP_ID_4"),        new ModeObject("APP_ID_5"),       new ModeObject("APP_ID_6"),        new ModeObject("APP_ID_7")
    };

    public bool isShowing;
    private ModeObject currentObject;

    private static ShowInMode instance;

    public static ShowInMode Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ShowInMode)) as ShowInMode;
            }
            return instance;
        }
    }

    public void Awake()
    {
        {
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i] != null && objects[i].collider != null)
                {
                    objects[i].collider.TouchUp += HandleTouchUp;
                }
            }
            DisableAll();
            GameManager.Instance.LevelLoaded += HandleLevelLoaded;
        }
    }

    private void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
        }
    }

    private void HandleLevelLoaded()
    {
        DisableAll();
    }

    private void DisableAll()
    {
        isShowing = false;
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] != null && objects[i].collider != null)
            {
                objects[i].collider.gameObject.SetActive(false);
            }
        }
    }

    private void HandleTouchUp(ObserverTouch touch)
    {
        PluginManager.DisplayAppInStore(currentObject.appID.Trim());
    }

    public void ShowElement()
    {
        isShowing = true;

        currentObject = objects.FirstOrDefault(x => x.mode == GameSettings.Instance.levelSettings.GameMode);

        if (currentObject != null)
        {
            Debug.Log("SHOW CALLED " + InstalledAppsBase.Instance.IsAppInstalled(currentObject.appID));
        }

        if (currentObject == null || InstalledAppsBase.Instance.IsAppInstalled(currentObject.appID))
        {
            // The integer overload of Random.Range excludes its upper bound, so with five
            // not-installed IDs the index is 0 to 4.
            int index = UnityEngine.Random.Range(0, InstalledAppsBase.Instance.NotInstalledIDs.Length);
            // If no entry carries the drawn ID, currentObject stays null and only a warning is
            // logged.
            currentObject = objects.FirstOrDefault(x =>x.appID == InstalledAppsBase.Instance.NotInstalledIDs[index]);
        }

        if (currentObject != null)
        {
            currentObject.collider.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogWarning("MODE NOT FOUND");
        }
    }
}

/// <summary>
/// Serializable so that mode, collider and app ID can be set per entry in the component's objects
/// array.
/// </summary>
[System.Serializable]
public class ModeObject
{
    public GameMode mode;
    public ObserverCollider collider;
    public string appID;

    public ModeObject() { }

    public ModeObject(string appID) : this(GameMode.Required, appID) { }

    public ModeObject(GameMode mode, string appID)
    {
        this.mode = mode;
        this.appID = appID;
    }
}
