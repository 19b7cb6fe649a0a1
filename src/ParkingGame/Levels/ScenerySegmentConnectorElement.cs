/*
 * Handles the LoadSceneStarted event from UnitySceneManager by clearing the shared
 * LoadLevelAdditiveTrigger.lastLoadedLevel. Triggers in the next scene then compare against that
 * scene's own starting scenery. The handler is added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.UI;

namespace ParkingGame.Levels
{
    public class ScenerySegmentConnectorElement : MonoBehaviour
    {
        public LoadLevelAdditiveTrigger[] loadLevelTriggers;

        protected void Awake()
        {
            UnitySceneManager.LoadSceneStarted += HandleLoadSceneStarted;
        }

        protected void OnDestroy()
        {
            UnitySceneManager.LoadSceneStarted -= HandleLoadSceneStarted;
        }

        private void HandleLoadSceneStarted(string nextScene)
        {
            LoadLevelAdditiveTrigger.lastLoadedLevel = null;
        }
    }
}
