/*
 * When a collider on the "Vehicle" layer enters this trigger, it starts an asynchronous additive
 * load of levelToLoad. It skips the load if that level is the one any trigger loaded last. Before
 * any trigger has loaded, it skips the level the game started with, which is "game_" plus the
 * scenery name. The static lastLoadedLevel is shared by every trigger. loadingOperation stops the
 * same trigger from starting a second load while one is running.
 */
using System.Collections;
using Settings;
using UnityEngine;

namespace ParkingGame.Levels
{
    public class LoadLevelAdditiveTrigger : MonoBehaviour
    {
        public static string lastLoadedLevel;

        public string levelToLoad;
        private int vehicleLayer;

        private AsyncOperation loadingOperation;
        private IEnumerator loadingCoroutine;

        private void Awake()
        {
            vehicleLayer = LayerMask.NameToLayer("Vehicle");
        }

        private void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.layer == vehicleLayer)
            {
                if (!string.IsNullOrEmpty(lastLoadedLevel) && levelToLoad != lastLoadedLevel
                    || string.IsNullOrEmpty(lastLoadedLevel) &&
                    "game_" + GameSettings.Instance.levelSettings.SceneryName != levelToLoad)
                {
                    if (loadingOperation == null)
                    {
                        loadingCoroutine = LoadLevelAdditiveAsync();
                        StartCoroutine(loadingCoroutine);
                    }
                }
            }
        }

        private IEnumerator LoadLevelAdditiveAsync()
        {
            EtceteraWrapper.ShowActivityView();
            // Before the new level streams in, the activity view is shown, lightmaps are dropped,
            // unused assets are unloaded and the current scenery is cleared.
            LightmapSettings.lightmaps = new LightmapData[0];
            Resources.UnloadUnusedAssets();
            LevelElementManager.Instance.ClearScenery();

            loadingOperation = Application.LoadLevelAdditiveAsync(levelToLoad);

            yield return loadingOperation;

            // The field is cleared only after the load finishes, so this trigger can fire again.
            loadingOperation = null;
            lastLoadedLevel = levelToLoad;

            EtceteraWrapper.HideActivityView();
        }
    }
}
