/*
 * Start looks up the SlideList, hooks InitList to the mode, difficulty, score-reload and
 * game-finished events, then builds the first list; OnDestroy unhooks the same handlers. Each
 * rebuild destroys the buttons it made before and asks the subclass to turn a fresh buttonPrefab
 * copy plus that level's score data into an element. It then hands those elements to the SlideList
 * and calls SetActiveElement.
 */
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;

namespace ParkingGame.Levels
{
    /// <summary>
    /// Fills the SlideList on this object with one button per level of the current mode, made
    /// from buttonPrefab and the level's score data, and fills it again when the mode, the
    /// difficulty or the scores change.
    /// </summary>
    public abstract class BaseLevelListManager<TButton> : MonoBehaviour where TButton : Component, ILevelButton
    {
        public TButton buttonPrefab;

        /// <summary>
        /// Objects returned by CreateElement, kept so ClearList can destroy them on the next
        /// rebuild.
        /// </summary>
        protected List<GameObject> elements = new List<GameObject>();
        protected SlideList list;

        protected virtual void Start()
        {
            // Must be set before InitList below, which adds to and clears this SlideList.
            list = GetComponent<SlideList>();
            Settings.GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged;
            Settings.GameSettings.Instance.levelSettings.GameDifficultyChanged += HandleGameDifficultyChanged;
            LevelScoreDataManager.Instance.ScoreReloadHandler += InitList;
            // The game-finished refresh is hooked only when a GameManager exists; OnDestroy checks
            // the same way before unhooking.
            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameFinished += InitList;
            }
            InitList();
        }

        protected virtual void OnDestroy()
        {
            Settings.GameSettings.Instance.levelSettings.GameModeChanged -= HandleGameModeChanged;
            Settings.GameSettings.Instance.levelSettings.GameDifficultyChanged -= HandleGameDifficultyChanged;
            LevelScoreDataManager.Instance.ScoreReloadHandler -= InitList;
            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameFinished -= InitList;
            }
        }

        private void HandleGameModeChanged(GameMode gameMode)
        {
            InitList();
        }

        private void HandleGameDifficultyChanged(GameDifficulty gameDifficulty)
        {
            InitList();
        }

        protected virtual void InitList()
        {
            // On the first build nothing has been added yet, so both the destroy loop and
            // list.ClearList are skipped.
            if (elements.Count > 0)
            {
                ClearList();
            }
            CreateListElements();
            SetActiveElement();
        }

        /// <summary>
        /// Receives a new copy of buttonPrefab; the object it returns is expected to carry the
        /// ListElement that CreateListElements passes to the SlideList.
        /// </summary>
        protected abstract GameObject CreateElement(string name, TButton button, LevelScoreData data);

        protected virtual void CreateListElements()
        {
            Settings.LevelSettings levelSettings = Settings.GameSettings.Instance.levelSettings;
            string[] levelNames = LevelDataManager.Instance.GetLevelList(levelSettings.GameMode);
            List<LevelScoreData> scores = LevelScoreDataManager.Instance.LoadModeScores(
                levelSettings.GameMode, levelSettings.GameDifficulty, levelSettings.VehicleType);
            // With 5 level names and 3 score entries only 3 buttons are made, and the last two
            // names get none.
            List<ListElement> listElements = new List<ListElement>();

            // Score slot i belongs to level i.
            for (int i = 0; i < levelNames.Length && i < scores.Count; i++)
            {
                GameObject element = CreateElement(levelNames[i], Instantiate(buttonPrefab), scores[i]);
                elements.Add(element);
                listElements.Add(element.GetComponent<ListElement>());
            }
            // All elements go to the SlideList in one batch, in level-list order.
            list.AddElementRange(listElements);
        }

        protected virtual void ClearList()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                Destroy(elements[i]);
            }
            elements.Clear();
            list.ClearList();
        }

        /// <summary>
        /// Called after every rebuild; it does nothing unless a subclass overrides it.
        /// </summary>
        protected virtual void SetActiveElement()
        {
        }
    }
}
