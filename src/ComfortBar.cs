/*
 * Shows the comfort score only when the loaded level's scoring mode is Comfort. At each vehicle
 * load the object switches itself on or off. While a level is loaded, Update copies the current
 * comfort points into the text.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.GameConfiguration;
using ParkingGame.Scoring;

public class ComfortBar : MonoBehaviour 
{
    public exSpriteFont scores;

    #region initializations
    private void Awake()
    {
        // This is bound in Awake, not OnEnable, so it stays bound while the object is inactive and
        // can switch it back on at the next load.
        GameManager.Instance.VehicleLoaded += LevelLoaded;
    }

    private void OnDestroy()
    {
        if (GameManager.Instance != null)
            GameManager.Instance.VehicleLoaded -= LevelLoaded;
    }
    #endregion

    // Update is called once per frame
    private void Update () 
    {
        if (GameManager.Instance.IsLevelLoaded)
            scores.text = ComfortPoints.Instance.currentPoints.ToString();
    }

    private void LevelLoaded()
    {
        if (GameConfigDataManager.Instance.Config.ScoringMode == ScoringMode.Comfort)
            gameObject.SetActive(true);
        else
            gameObject.SetActive(false);
    }
}
