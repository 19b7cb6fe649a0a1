/*
 * Builds the mission list on top of the generic level list manager, filling each MissionButton
 * from saved score data and per-level custom parameters of the current game mode. After the base
 * list creates its elements, optional images are re-parented to the matching buttons and moved to
 * their left. The list's current element is derived from the garage's current vehicle, or kept at
 * its scroll position when the list is rebuilt during a game. Game finish, restart and score
 * reloads call Refresh to recompute and apply that element, and the static LevelListInitialized
 * event fires once the base list has been initialized.
 */
using ParkingGame;
using ParkingGame.GameConfiguration;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;
using System;

namespace ParkingGame.Levels
{
    public class MissionListManager : BaseLevelListManager<MissionButton>
    {
        #region Fields

        public GameObject[] images;
        public GameObject levelButtonBlocker;
        /// <summary>
        /// Index of the element the list is moved to by SetActiveElement.
        /// </summary>
        private int currentActiveElement;
        private GUIStyle guiStyle = new GUIStyle();
        #endregion
        #region Events

        /// <summary>
        /// Raised after each InitList call completes.
        /// </summary>
        public static event Action LevelListInitialized;

        #endregion
        #region Initialization

        protected override void InitList()
        {
            base.InitList();
            OnLevelListInitialized();
        }

        protected override GameObject CreateElement(string name, MissionButton button, LevelScoreData data)
        {
            // State is set first because its setter resets the state objects and hides the stars
            // for locked levels before the other values are applied.
            button.State = data.LevelState;
            button.LevelName = name;
            button.Score = data.ScoreBest;
            button.StarCount = data.StarCount;
            button.gameObject.name = name;
            button.Time = data.TimeBest;
            GameMode mode = Settings.GameSettings.Instance.levelSettings.GameMode;
            object value;
            if (GameConfiguration.GameConfigDataManager.Instance.Config.TryGetCustomParameter(
                mode, name, "description", out value))
            {
                button.Description = (string)value;
            }
            else
            {
                button.Description = "N/A";
            }

            // Unboxing needs the exact stored type, so the reward parameter must hold an int and
            // distance a float.
            if (GameConfiguration.GameConfigDataManager.Instance.Config.TryGetCustomParameter(
                mode, name, "reward", out value))
            {
                // Each star removes a quarter of the configured reward, and three or more stars
                // remove it all, e.g. a reward of 1000 gives 1000, 750 and 500 for 0, 1 and 2
                // stars.
                if (data.StarCount >= 3)
                {
                    button.Reward = 0;
                }
                else
                {
                    button.Reward = (int)(((int)value) * (1 - data.StarCount * 0.25f));
                }
            }
            else
            {
                button.Reward = 0;
            }

            if (GameConfiguration.GameConfigDataManager.Instance.Config.TryGetCustomParameter(
                mode, name, "distance", out value))
            {
                button.Distance = (float)value;
            }
            else
            {
                // A missing distance still activates the label and shows "0.00".
                button.Distance = 0;
            }

            return button.gameObject;
        }

        private void OnLevelListInitialized()
        {
            if (LevelListInitialized != null)
            {
                LevelListInitialized();
            }
        }
        #endregion
        #region Methods

        protected override void CreateListElements()
        {
            base.CreateListElements();
            // Images are placed only when there is at least one per element; null entries are
            // skipped.
            if (images != null && images.Length >= elements.Count)
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    if (images[i] != null)
                    {
                        // Each image becomes a child of its element with its "Button/Unlocked"
                        // child hidden.
                        images[i].transform.Find("Button/Unlocked").gameObject.SetActive(false);
                        BoundsObject bObject = images[i].GetComponent<BoundsObject>();
                        images[i].transform.parent = elements[i].transform;
                        Vector3 p = elements[i].transform.position;
                        // Moves the image left of the element by the collider's centre offset,
                        // half the collider width and half the image's own width, e.g. x 10,
                        // centre 0, width 4, image extent 1 gives 10 - 0 - 2 - 1 = 7.
                        p.x -= list.BoxCol.center.x;
                        p.x -= list.BoxCol.size.x / 2;
                        p.x -= bObject.Bounds.extents.x;
                        images[i].transform.position = p;
                    }
                }
            }
        }

        private void SetCurrentElement()
        {
            // The garage vehicle's first mission, five to a vehicle; negative when the vehicle is
            // not in VehicleTypesOrder.
            currentActiveElement = Array.IndexOf(
                ShowCurrencyPopupAtEndScreen.VehicleTypesOrder,
                Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType) * 5;
        }

        #region MonoBehaviour messages Methods

        protected override void Start()
        {
            // Computed before base.Start runs so the starting element reflects the garage's
            // current vehicle.
            SetCurrentElement();
            base.Start();
            // Score and game events are subscribed only when a GameManager exists, and OnDestroy
            // removes them under the same check.
            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameFinished += Refresh;
                GameManager.Instance.GameRestart += Refresh;
                LevelScoreDataManager.Instance.ScoreReloadHandler += Refresh;
            }
            transform.parent.Find("Separators").gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameFinished -= Refresh;
                GameManager.Instance.GameRestart -= Refresh;
                LevelScoreDataManager.Instance.ScoreReloadHandler -= Refresh;
            }
        }

        #region Refresh
        
        /// <summary>
        /// Called when LevelScoreDataManager reloaded score or when game finishes
        /// (due to current level could change after game finishing).
        /// </summary>
        private void Refresh()
        {
            // The garage vehicle may have changed, so the index is recomputed before the list is
            // moved to it.
            SetCurrentElement();
            SetActiveElement();
        }

        #endregion
        
        protected override void ClearList()
        {
            // Without a GameManager the index comes from the garage vehicle; otherwise the list's
            // current position is kept so a rebuilt list returns to the same element.
            if (GameManager.Instance == null)
            {
                SetCurrentElement();
            }
            else
            {
                currentActiveElement = list.CalculateCurrentElement();
            }
            base.ClearList();
        }

        protected override void SetActiveElement()
        {
            list.SetCurrentElement(currentActiveElement, false);
        }
        #endregion
        #endregion
    }
}
