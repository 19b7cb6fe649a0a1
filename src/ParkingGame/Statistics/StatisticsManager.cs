/*
 * Keeps the game's saved play statistics and updates them when each game finishes. Once Init has
 * hooked the GameManager, each level load reloads the StatisticsData from disk. Each finished game
 * then adds the run to per-vehicle, per-level and overall totals, appends a history entry, raises
 * LevelStatsRegistered and writes the file back. The VehicleStatsMeter given through
 * RegisterCarMeter supplies the run's collision count and distances. On Normal difficulty the
 * recomputed star total is also passed to the store.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DataManagement;
using ParkingGame.Levels;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using IAP;
using Settings;

namespace ParkingGame.Statistics
{
    public class StatisticsManager : DocsDataManager
    {
        /// <summary>
        /// Replaced as a whole by LoadStatistics; it starts empty so Stats is non-null before the
        /// first load.
        /// </summary>
        private StatisticsData statistics = new StatisticsData();

        /// <summary>
        /// Set only through RegisterCarMeter; HandleLevelFinished reads it without a null check, so
        /// a meter must be registered before a game finishes.
        /// </summary>
        private VehicleStatsMeter vehicleStatMeter;

        /// <summary>
        /// Joined with fileName to form the relative path "Statistics/statistics", which both
        /// saving and loading use.
        /// </summary>
        private readonly string directoryPath = "Statistics/";
        private readonly string fileName = "statistics";

        public event Action<Obstacle> CollisionRegistered;

        public event Action LevelStatsRegistered;
        
        private float startTime;

        public VehicleStatsMeter VehicleStatsMeter
        {
            get { return vehicleStatMeter; }
        }

        public StatisticsData Stats
        {
            get { return statistics; }
        }

        #region Singleton realisation

        private static StatisticsManager instance;

        /// <summary>
        /// Creates the instance on first access and returns that same one afterwards.
        /// </summary>
        public static StatisticsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StatisticsManager();
                }

                return instance;
            }
        }
        
        #endregion

        #region Basic functions

        public StatisticsManager()
        {

        }

        /// <summary>
        /// Subscribes for later GameManager creation and also tries at once, so the level handlers
        /// can attach whether or not a GameManager already exists.
        /// </summary>
        public void Init()
        {
            GameManager.InstanceInit += InitGameManager;
            this.InitGameManager();
        }

        private void InitGameManager()
        {
            // With no GameManager nothing is attached here; the InstanceInit subscription made in
            // Init calls this again when that event is raised.
            if (GameManager.Instance != null)
            {
                GameManager.Instance.LevelLoaded += HandleLevelLoaded;
                GameManager.Instance.GameFinished += HandleLevelFinished;
            }
        }

        public void RegisterCarMeter(VehicleStatsMeter statMeter)
        {
            this.vehicleStatMeter = statMeter;
        }

        private void OnCollisionRegistered(Obstacle obstacle)
        {
            if (CollisionRegistered != null)
            {
                CollisionRegistered(obstacle);
            }
        }

        private void OnLevelStatsRegistered()
        {
            if (LevelStatsRegistered != null)
            {
                LevelStatsRegistered();
            }
        }

        public void SaveStatistics()
        {
            // The directory is created first so SaveData can write the file into it.
            IOUtils.CreateDirectoryInDataPath(directoryPath);
            SaveData(directoryPath+fileName, statistics);
        }

        /// <summary>
        /// Anything missing after loading, whether the whole object or any of its collections, is
        /// replaced with an empty one, so later code can query the lists without null checks.
        /// </summary>
        public void LoadStatistics()
        {
            statistics = LoadData<StatisticsData>(directoryPath + fileName);
            if (statistics == null)
            {
                statistics = new StatisticsData();
            }

            if (statistics.GameStatTotal == null)
            {
                statistics.GameStatTotal = new GameStatTotals();
            }

            if(statistics.VehicleStats == null)
            {
                statistics.VehicleStats = new List<VehicleStats>();
            }

            if (statistics.LevelsStats == null)
            {
                statistics.LevelsStats = new List<LevelStatTotals>();
            }

            if (statistics.LevelHistory == null)
            {
                statistics.LevelHistory = new List<LevelHistoryData>();
            }
        }

        #endregion

        #region Callbacks

        private void HandleCarStatMeterObstacleCollision(Collision obj)
        {
            statistics.GameStatTotal.Collisions += 1;
        }

        private void HandleLevelLoaded()
        {
            // Reloading on every level load drops any in-memory changes that were not saved.
            LoadStatistics();
        }

        private void HandleLevelFinished()
        {
            IScore scoreStats = GameManager.Instance.Score;

            // Normal-difficulty records for the current vehicle, gathered before this run's level
            // record may be added; used only for the golden-level count.
            List<LevelStatTotals> levels = statistics.LevelsStats.Where(x => x.GameDifficulty == GameDifficulty.Normal && x.VehicleType == GameSettings.Instance.levelSettings.VehicleType).ToList();

            // Vehicle and level records are looked up by vehicle type, and by level name,
            // difficulty and vehicle type; a missing one is created and added before counting.
            statistics.currentCarStats = statistics.VehicleStats.Find(x => x.VehicleType == GameSettings.Instance.levelSettings.VehicleType);
            // Collisions is overwritten with this run's meter count, so the clean-distance test
            // below refers to this run alone.
            statistics.GameStatTotal.Collisions = vehicleStatMeter.CollisionCount;
            if (statistics.currentCarStats == null)
            {
                statistics.currentCarStats = new VehicleStats();
                statistics.currentCarStats.VehicleType = GameSettings.Instance.levelSettings.VehicleType;
                statistics.VehicleStats.Add(statistics.currentCarStats);
            }

            LevelStatTotals level = statistics.LevelsStats.Find(x => x.LevelName == GameSettings.Instance.levelSettings.LevelName && x.GameDifficulty == GameSettings.Instance.levelSettings.GameDifficulty && x.VehicleType == GameSettings.Instance.levelSettings.VehicleType);

            if (level == null)
            {
                level = new LevelStatTotals();
                level.LevelName = GameSettings.Instance.levelSettings.LevelName;
                level.GameDifficulty = GameSettings.Instance.levelSettings.GameDifficulty;
                level.VehicleType = GameSettings.Instance.levelSettings.VehicleType;
                statistics.LevelsStats.Add(level);
            }

            if (GameManager.Instance.GameResult == GameResult.Success)
            {
                if (statistics.GameStatTotal.Collisions == 0)
                {
                    // Example: with no collisions, a distance of 120 and a reverse distance of 15
                    // add 135 to DistanceClean.
                    statistics.currentCarStats.DistanceClean += vehicleStatMeter.distance + vehicleStatMeter.distanceReverse;
                }

                // A star count outside 0 to 3 matches no case and adds to no counter.
                switch (scoreStats.StarCount)
                {
                    case 0:
                        level.StarCount0Runs += 1;
                        break;
                    case 1:
                        level.StarCount1Runs += 1;
                        break;
                    case 2:
                        level.StarCount2Runs += 1;
                        break;
                    case 3:
                        level.StarCount3Runs += 1;
                        break;
                }

                var tempLevelsStatsList = statistics.LevelsStats.Where(x => x.VehicleType == GameSettings.Instance.levelSettings.VehicleType && x.GameDifficulty == GameDifficulty.Normal).ToList();

                foreach (var i in tempLevelsStatsList)
                {
                    statistics.GameStatTotal.runs3Stars += i.StarCount3Runs;
                    statistics.GameStatTotal.runs2Stars += i.StarCount2Runs;
                }

                // levels3Stars and starCount are reset here and rebuilt from the saved score data
                // below.
                statistics.GameStatTotal.levels3Stars = 0;
                statistics.GameStatTotal.starCount = 0;

                // Star count and level totals are recomputed, and the star count passed to the
                // store, only for Normal difficulty; other difficulties leave the store's stars as
                // they are.
                if (GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Normal)
                {
                        List<LevelScoreData> tempLData = new List<LevelScoreData>();
                        // Score data is gathered for every GameMode value at Normal difficulty for
                        // the current vehicle.
                        foreach (GameMode i in (GameMode[]) System.Enum.GetValues(typeof(GameMode)))
                        {
                            tempLData.AddRange(LevelScoreDataManager.Instance.LoadModeScores(i,GameDifficulty.Normal,GameSettings.Instance.levelSettings.VehicleType));
                        }
                        // Driven distances are added to the vehicle record only for successful
                        // Normal runs.
                        statistics.currentCarStats.Distance += vehicleStatMeter.distance;
                        statistics.currentCarStats.DistanceReverse += vehicleStatMeter.distanceReverse;
                        
                       
                        foreach (LevelScoreData i in GameManager.Instance.CurrentModeScoreData)
                        {
                            statistics.GameStatTotal.totalModeScore += i.ScoreBest;
                        }

                        
                        foreach (LevelScoreData i in tempLData)
                        {
                            // Example: levels with 3, 1 and 0 stars add 2 to levelsMin1Stars, set
                            // levels3Stars to 1 and set starCount to 4.
                            statistics.GameStatTotal.levelsMin1Stars += Util.BoolToInt(i.StarCount>0);
                            statistics.GameStatTotal.levels3Stars += Util.BoolToInt(i.StarCount == 3);
                            statistics.GameStatTotal.starCount += i.StarCount;
                        }

                        foreach (LevelStatTotals i in levels)
                        {
                            // A level counts as golden once it has at least one three-star run.
                            statistics.GameStatTotal.levelsGolden += (i.StarCount3Runs > 0) ? 1 : 0;
                        }

                        StoreManager.Instance.SetCurencyStarCount(statistics.GameStatTotal.starCount);
                }
            }
            else
            {
                // A failed run only raises the fail count; no distance or star data is recorded
                // for it.
                level.FailsCount += 1;
            }
            // Set on both success and failure, so listeners of LevelStatsRegistered see this run's
            // level record.
            statistics.currentLevelStats = level;

            // The history entry is built the same way for success and failure, from the
            // GameManager's score and the current level settings.
            var tempLevelHistoryData = new LevelHistoryData();
            tempLevelHistoryData.Score = scoreStats.finalScore;
            tempLevelHistoryData.StarCount = scoreStats.StarCount;
            tempLevelHistoryData.PlayedFirstTime = scoreStats.isFirst;
            tempLevelHistoryData.WasHighscore = scoreStats.isHighscore;
            tempLevelHistoryData.Vehicle = GameSettings.Instance.levelSettings.VehicleType;
            tempLevelHistoryData.GameDifficulty = GameSettings.Instance.levelSettings.GameDifficulty;
            tempLevelHistoryData.LevelName = GameSettings.Instance.levelSettings.LevelName;

            statistics.AddScoreToHistory(tempLevelHistoryData);

            // Listeners are notified before the file is written, with the updated statistics
            // already in memory.
            OnLevelStatsRegistered();

            SaveStatistics();
        }

        #endregion
    }
}
