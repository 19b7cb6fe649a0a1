using UnityEngine;

/// <summary>
/// Adds a standard component to an object in the world that can be detected on the Radar
/// and on the Map
/// </summary>
[System.Serializable]
public class MRObjectDetectedOnRadar : MonoBehaviour
{
    /// <summary>
    /// Object type. Default: ENEMY.
    /// </summary>
    public Radar3DObjectType objectType = Radar3DObjectType.ENEMY;

    /// <summary>
    /// If the object is allways shown on the Radar
    /// </summary>
    public bool alwaysShowOnRadar = false;

    /// <summary>
    /// If the object has to update it's radar position dinamically.
    /// </summary>
    public bool updateRadarPosition = false;

    #region MonoBehaviour Methods

    private void Start()
    {
        // Each Instance getter logs a warning and returns null when no radar or map is in the
        // scene, so an object can exist without either.
        if (MRRadar.Instance != null)
        {
            MRRadar.Instance.RegisterObject(this);
        }
        if (MRMap.Instance != null)
        {
            MRMap.Instance.RegisterObject(this);
        }
    }

    private void OnDestroy()
    {
        // During scene unload the radar or map may already be gone; the Instance getters return
        // null then and removal is skipped.
        if (MRRadar.Instance != null)
        {
            MRRadar.Instance.UnregisterObject(this);
        }
        if (MRMap.Instance != null)
        {
            MRMap.Instance.UnregisterObject(this);
        }
    }
    #endregion
}
