/*
 * Drives one mission entry in the level list: property setters fed by the list builder switch its
 * state visuals, stars, score, time, reward and distance labels, and a tap either starts the level
 * or, when locked, opens the currency menu for the level's vehicle. Locked taps subscribe one-shot
 * purchase handlers that either keep the newly bought vehicle or restore the garage's previous
 * one. OnGUI overlays text captions on the button, positioned from world-space sprites and hidden
 * while currency menus are open. Menu open and close events toggle the shared isMenuShow flag that
 * gates those captions.
 */
using UnityEngine;
using System;
using ParkingGame;
using ParkingGame.GameConfiguration;
using ParkingGame.Levels;
using ParkingGame.Scoring;

namespace ParkingGame.Levels
{
    public class MissionButton : Button, ILevelButton
    {
        public GameObject[] stars;
        public GameObject[] stateParent;
        public GameObject tick;
        public Label levelNumber;
        public Label levelScore;
        public Label levelTime;

        public Label description;
        public Label distance;
        public Label reward;

        private int starsScore;
        private string levelName;
        private int score;
        private LevelState state;
        private int starCount;
        private VehicleType previousGarageVehicle;
        [Serializable]
        public class CarIcon
        {
            public VehicleType vehicle;
            public GameObject icon;
        }
        private GUIStyle guiStyle;
        int rewardValue;
        float y;
        Transform label;
        bool isMenuShow;

        public MissionButton()
        {
            // Both arrays are sized for three entries here; serialized inspector values are
            // expected to replace them, and DisableStates and SetStarCount index every entry.
            stars = new GameObject[3];
            stateParent = new GameObject[3];
        }

        protected override void Start()
        {
            base.Start();
            guiStyle = new GUIStyle();
            guiStyle.normal.textColor = Color.white;
            // Font size scales with screen width from a 320-pixel base, e.g. a 640-pixel-wide
            // screen gives 6 * 640 / 320 = 12.
            guiStyle.fontSize = (int)(6f * Screen.width / 320f);
            guiStyle.fontStyle = FontStyle.Bold;
            guiStyle.alignment = TextAnchor.MiddleCenter;
            // These subscriptions are removed in OnDestroy so the singleton menu manager does not
            // keep calling a destroyed button.
            MenuManager.Instance.MenuOpen += HandleMenuOpen;
            MenuManager.Instance.MenuClose += HandleMenuClose;
        }

        #region Properties

        public LevelState State
        {
            get { return state; }
            set
            {
                // Every state object is switched off first so only the one matching the new state
                // remains visible; a state value without a matching non-null entry leaves none
                // active.
                DisableStates();
                state = value;
                if (stateParent.Length - 1 >= (int)state && stateParent[(int)state] != null)
                {
                    stateParent[(int)state].SetActive(true);
                }

                // Caches the caption anchor that OnGUI projects to screen space, and blanks the
                // sprite-font texts so only the OnGUI captions show.
                label = stateParent[0].GetComponentInChildren<exSpriteFont>(true).transform;
                stateParent[0].GetComponentInChildren<exSpriteFont>(true).text = "";
                stateParent[0].transform.parent.Find("Unlocked").GetComponentInChildren<exSpriteFont>(true).text = "";
                // Must come after state is assigned, because SetLevelData hides all stars only for
                // the Locked state.
                SetLevelData();
            }
        }

        public string LevelName
        {
            get { return levelName; }
            set
            {
                levelName = value;
                int number;

                // Strips every "level" substring to show just the number, e.g. "level12" shows
                // "12"; a name that is not numeric after stripping, such as "bonus", is shown
                // unchanged.
                if (int.TryParse(levelName.Replace("level", String.Empty), out number))
                {
                    levelNumber.Text = number.ToString();
                }
                else
                {
                    levelNumber.Text = levelName;
                }
            }
        }

        public string Description
        {
            set
            {
                if (description != null)
                {
                    // Null or empty text hides the description object entirely; the list builder
                    // passes "N/A" when none is configured, so that case stays visible.
                    if (String.IsNullOrEmpty(value))
                    {
                        description.gameObject.SetActive(false);
                        description.Text = String.Empty;
                    }
                    else
                    {
                        description.gameObject.SetActive(true);
                        description.Text = value;
                    }
                }
            }
        }

        public int Reward
        {
            set
            {
                // Kept even when the reward label is missing, because OnGUI uses rewardValue <= 0
                // to draw the completed caption next to the tick.
                rewardValue = value;
                if (reward != null)
                {
                    if (value > 0)
                    {
                        reward.gameObject.SetActive(true);
                        if (tick != null)
                        {
                            tick.SetActive(false);
                        }
                        // Positive rewards show the formatted amount.
                        reward.Text = TextUtils.IntFormater(value);
                    }
                    else
                    {
                        reward.gameObject.SetActive(false);
                        if (tick != null)
                        {
                            tick.SetActive(false);
                        }
                    }
                }
            }
        }

        public float Distance
        {
            set
            {
                if (distance != null)
                {
                    distance.gameObject.SetActive(true);
                    // Fixed two decimal places, e.g. 3.5 shows as "3.50".
                    distance.Text = value.ToString("F2");
                }
            }
        }

        public float Time
        {
            set
            {
                if (levelTime != null)
                {
                    levelTime.Text = TextUtils.TimeFormater(value);
                    // A zero time is treated as no recorded time and hides the label, though the
                    // formatted text is still written.
                    if (value == 0)
                    {
                        levelTime.gameObject.SetActive(false);
                    }
                    else
                    {
                        levelTime.gameObject.SetActive(true);
                    }
                }
            }
        }

        public int Score
        {
            get { return score; }
            set
            {
                score = value;
                if (levelScore != null)
                {
                    levelScore.Text = TextUtils.IntFormater(value);
                    // A zero score hides the label, matching the Time setter.
                    if (value == 0)
                    {
                        levelScore.gameObject.SetActive(false);
                    }
                    else
                    {
                        levelScore.gameObject.SetActive(true);
                    }
                }
            }
        }

        public int StarCount
        {
            get { return starCount; }
            set
            {
                starCount = value;
                SetStarCount(value);
            }
        }
        
        #endregion
        #region Listeners

        private void OnDestroy()
        {
            CurrencyMenus.SpecificGarageVehicleBought -= HandleSpecificGarageVehicleBought;
            CurrencyMenus.NothingBought -= HandleNothingBought;
            MenuManager.Instance.MenuOpen -= HandleMenuOpen;
            MenuManager.Instance.MenuClose -= HandleMenuClose;
        }


        #endregion

        #region Initialization

        private void SetStarCount(int value)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                // Activates only the star object at index value - 1, so each star GameObject
                // represents a whole rating: value 2 shows stars[1] alone, and 0 or anything above
                // the array length shows none.
                stars[i].SetActive(i == value - 1);
            }
        }

        private VehicleType GetVehicleType(
            string levelName, VehicleType defaultVehicleType)
        {
            // Looks up the vehicle in order of priority: the level's own config entry, then the
            // mode-wide vehicle, then the caller's default; Enum.IsDefined rejects configured
            // numbers that match no VehicleType member.
            GameModeConfig modeConfig = GameConfigDataManager.Instance.ModeConfig;
            if (modeConfig != null)
            {
                ModeLevelConfig levelConfig;
                if (modeConfig.LevelsConfig != null &&
                    modeConfig.LevelsConfig.TryGetValue(levelName, out levelConfig) &&
                    Enum.IsDefined(typeof(VehicleType), levelConfig.VehicleType))
                {
                    return levelConfig.VehicleType;
                }
                if (Enum.IsDefined(typeof(VehicleType), modeConfig.VehicleType))
                {
                    return modeConfig.VehicleType;
                }
            }
            return defaultVehicleType;
        }

        #endregion
        #region Methods

        protected override void OnButtonUp()
        {
            // Clearing the cached anchor makes OnGUI look it up again on its next call.
            label = null;
            // The value -1 is passed as the fallback when neither the level nor the mode config
            // names a valid vehicle.
            VehicleType vehicleType = GetVehicleType(levelName, (VehicleType)(-1));
            if (state == LevelState.Locked)
            {
                // Remembers the garage's current vehicle so HandleNothingBought can restore it if
                // the purchase menu closes without a vehicle bought.
                previousGarageVehicle = Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType;
                CurrencyMenus.SpecificGarageVehicleBought += HandleSpecificGarageVehicleBought;
                CurrencyMenus.NothingBought += HandleNothingBought;
                CurrencyMenus.OpenCommon(vehicleType);
            }
            else
            {
                // Unlocked levels load before the base button handling runs.
                LoadLevel();
                base.OnButtonUp();
            }
        }

        private void HandleNothingBought()
        {
            CurrencyMenus.NothingBought -= HandleNothingBought;
            CurrencyMenus.SpecificGarageVehicleBought -= HandleSpecificGarageVehicleBought;
            CurrencyMenus.SpecificGarageVehicleBought -= HandleNothingBought;
            // Puts back the vehicle saved in OnButtonUp, then resets the saved value to -1.
            Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType =
                previousGarageVehicle;
            previousGarageVehicle = (VehicleType)(-1);
        }

        /// <summary>
        /// Unsubscribes both purchase handlers so each locked tap reacts to one outcome only, keeps
        /// the newly bought vehicle, and clears cached scores so level states are read again.
        /// </summary>
        private void HandleSpecificGarageVehicleBought()
        {
            CurrencyMenus.SpecificGarageVehicleBought -= HandleSpecificGarageVehicleBought;
            CurrencyMenus.SpecificGarageVehicleBought -= HandleNothingBought;
            CurrencyMenus.NothingBought -= HandleNothingBought;
            previousGarageVehicle = (VehicleType)(-1);
            LevelScoreDataManager.Instance.ClearScoresCache();
        }

        public void LoadLevel()
        {
            // Level name and gameplay type are written to the shared settings before the scene
            // load so they are in place when the game scene starts.
            Settings.GameSettings.Instance.levelSettings.LevelName = LevelName;
            Settings.GameSettings.Instance.levelSettings.GameplayType = GameplayType.Level;
            LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
        }

        /// <summary>
        /// Detaches both in-app handlers on failure so a later purchase does not reach this button.
        /// </summary>
        private void HandleStoreManagerInstanceInAppPurchuaseFail(string obj)
        {
            ChangeInAppHAndlersAttachment(false);
            Debug.Log("In APP: FAIL");
        }

        private void HandleStoreManagerInstanceInAppPurchuaseSuccess(string obj)
        {
            Debug.Log("In APP: SUCCESS");
            ChangeInAppHAndlersAttachment(false);
            // A successful purchase unlocks every level after the handlers are detached.
            LevelScoreDataManager.Instance.UnlockAllLevels();
        }

        /// <summary>
        /// Pass true to subscribe both purchase result handlers and false to remove them; each
        /// handler passes false itself, so one subscription serves a single purchase.
        /// </summary>
        public void ChangeInAppHAndlersAttachment(bool attachmentState)
        {
            if (attachmentState)
            {
                IAP.StoreManager.Instance.InAppPurchuaseSuccess += HandleStoreManagerInstanceInAppPurchuaseSuccess;
                IAP.StoreManager.Instance.InAppPurchuaseFail += HandleStoreManagerInstanceInAppPurchuaseFail;
            }
            else
            {
                IAP.StoreManager.Instance.InAppPurchuaseSuccess -= HandleStoreManagerInstanceInAppPurchuaseSuccess;
                IAP.StoreManager.Instance.InAppPurchuaseFail -= HandleStoreManagerInstanceInAppPurchuaseFail;
            }
        }
        #endregion
        
        #region Refresh
        
        private void SetLevelData()
        {
            if (state == LevelState.Locked)
            {
                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].SetActive(false);
                }
            }
        }

        private void DisableStates()
        {
            foreach (GameObject go in stateParent)
            {
                go.SetActive(false);
            }
        }       
       #endregion
        #region UI
        
        void OnGUI()
        {
            if (label == null)
            {
                // Re-fetched after OnButtonUp clears the cache or if OnGUI runs before State is
                // first set.
                label = stateParent[0].GetComponentInChildren<exSpriteFont>(true).transform;
            }

            Bounds b = label.GetComponent<Renderer>().bounds;
            // WorldToScreenPoint measures y from the bottom of the screen while GUI rectangles
            // measure it from the top, hence Screen.height - p.y in the rectangles below.
            Vector3 p = Camera.main.WorldToScreenPoint(label.transform.position);
            // Captions are drawn only for buttons in the middle half of the screen and while
            // isMenuShow is false, e.g. on an 800-pixel-high screen p.y must lie between 200 and
            // 600.
            if (p.y > Screen.height*0.25 && p.y < Screen.height*0.75 && !isMenuShow)
            {

                // Locked buttons get one caption and every other state another, sized to the
                // anchor sprite's world bounds.
                if (state == LevelState.Locked)
                {
                    GUI.Label(new Rect(p.x, Screen.height - p.y, b.size.x, b.size.y), "解锁", guiStyle);
                }
                else
                {

                    GUI.Label(new Rect(p.x, Screen.height - p.y, b.size.x, b.size.y), "开始", guiStyle);
                }

                // A non-positive reward, which the list builder sets for three-star or rewardless
                // levels, draws a third caption 50 pixels left of the tick.
                if (rewardValue <= 0)
                {
                    b = tick.GetComponent<Renderer>().bounds;
                    p = Camera.main.WorldToScreenPoint(tick.transform.position);
                    GUI.Label(new Rect(p.x - 50, Screen.height - p.y, b.size.x, b.size.y), "已完成", guiStyle);
                }
            }
        }

        private void HandleMenuOpen(MenuWindow menuWindow)
        {
            // Opening either currency menu hides the captions; opening the level list shows them
            // again.
            if (menuWindow.name == CurrencyMenus.CommonEnoughCurrencyMenuName || menuWindow.name == CurrencyMenus.CommonNotEnoughCurrencyMenuName)
            {
                isMenuShow = true;
            }
            if (menuWindow.name == "Levels")
            {
                isMenuShow = false;
            }


        }

        /// <summary>
        /// Mirrors HandleMenuOpen: closing a currency menu shows the captions, while closing the
        /// level list hides them.
        /// </summary>
        private void HandleMenuClose(MenuWindow menuWindow)
        {
            if (menuWindow.name == CurrencyMenus.CommonEnoughCurrencyMenuName || menuWindow.name == CurrencyMenus.CommonNotEnoughCurrencyMenuName)
            {
                isMenuShow = false;
            }
            if (menuWindow.name == "Levels")
            {
                isMenuShow = true;
            }
        }
        
        #endregion
    }
}
