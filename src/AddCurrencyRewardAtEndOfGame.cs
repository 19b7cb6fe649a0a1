/*
 * Pays a per-level currency reward after a game based on how many new stars the player earned. At
 * game start it reads the level's mode, difficulty, vehicle and name from the game settings, looks
 * up a "reward" parameter in the game config, and records how many stars the level already had. At
 * game finish it works out the reward from the star gain, adds it to the store's currency count,
 * shows or hides the not-yet-gold and double-reward objects, and raises CurrencyRewardCalculated.
 * Pressing the double-reward button adds the same reward a second time.
 */
using System;
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.GameConfiguration;
using IAP;
using ParkingGame.Levels;
using ParkingGame.Scoring;

public class AddCurrencyRewardAtEndOfGame : MonoBehaviour
{
    /// <summary>
    /// Stars the level already had when the game started; a value of 3 means the level was already
    /// maxed out, so it earns nothing.
    /// </summary>
    private int startStarCount = 0;
    /// <summary>
    /// Set only inside CalculateRewardValue, from the finished game's score.
    /// </summary>
    private int endStarCount = 0;
    private int rewardValue = 0;
    private object rewardParameter = null;
    private GameMode gameMode;
    private GameDifficulty gameDifficulty;
    private VehicleType vehicleType;
    private string levelName;

    public GameObject notEarnedGoldYetObject;
    
    public GameObject doubleRewardButton;
    private ConditionalButton doubleRewardConditionalButton;

    private static AddCurrencyRewardAtEndOfGame instance;

    /// <summary>
    /// Found lazily with FindObjectOfType on first access, so it stays null when no such component
    /// is in the scene.
    /// </summary>
    public static AddCurrencyRewardAtEndOfGame Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AddCurrencyRewardAtEndOfGame)) as AddCurrencyRewardAtEndOfGame;
            }

            return instance;
        }
        private set { instance = value; }
    }

    private void Awake()
    {
        // Both handlers are subscribed in Awake, so GameManager.Instance must already be reachable
        // here; OnDestroy removes them again.
        GameManager.Instance.GameStarted += HandleGameStarted;
        GameManager.Instance.GameFinished += HandleGameFinished;

        if (doubleRewardButton != null)
        {
            doubleRewardConditionalButton = doubleRewardButton.GetComponent<ConditionalButton>();
            if (doubleRewardConditionalButton != null)
            {
                doubleRewardConditionalButton.ButtonUp += HandleVideoWatched;
            }
        }
    }

    private void OnDestroy()
    {
        // A destroyed Unity object tests false here, so teardown after the GameManager is gone
        // skips unsubscribing.
        if (GameManager.Instance)
        {
            GameManager.Instance.GameFinished -= HandleGameFinished;
            GameManager.Instance.GameStarted -= HandleGameStarted; 
        }
        if (doubleRewardConditionalButton != null)
        {
            doubleRewardConditionalButton.ButtonUp -= HandleVideoWatched;
        }
    }

    private void GetLevelParams()
    {
        gameMode = Settings.GameSettings.Instance.levelSettings.GameMode;
        gameDifficulty = Settings.GameSettings.Instance.levelSettings.GameDifficulty;
        vehicleType = Settings.GameSettings.Instance.levelSettings.VehicleType;
        levelName = Settings.GameSettings.Instance.levelSettings.LevelName;
    }

    private void HandleGameStarted()
    {
        GetLevelParams();
        // The boxed reward value stays in rewardParameter; HandleGameFinished only pays out when it is
        // non-null, and CalculateRewardValue unboxes it as an int.
        if (GameConfigDataManager.Instance.Config.TryGetCustomParameter(gameMode,levelName, "reward", out rewardParameter))
        {
            if (notEarnedGoldYetObject != null)
            {
                notEarnedGoldYetObject.SetActive(false);
            }

            var levelList = LevelDataManager.Instance.GetLevelList(gameMode);
            // With no level list, the level is treated as already having 3 stars, so
            // CalculateRewardValue pays nothing and the finish event reports alreadyMax.
            if (levelList == null) { startStarCount = 3; return; }

            var scoreList = LevelScoreDataManager.Instance.LoadModeScores(gameMode, gameDifficulty, vehicleType);
            // A score entry is read at the same index as the matching level name; if the name is
            // not in the list, startStarCount keeps its value from an earlier game.
            for (int i = 0; i < levelList.Length; i++)
            {
                if (levelList[i] == levelName)
                {
                    startStarCount = scoreList[i].StarCount;
                    break;
                }
            }
        }
    }
    
    private void HandleGameFinished()
    {
        if (rewardParameter != null)
        {
            // This must run before the star check below, because CalculateRewardValue is what sets
            // endStarCount.
            var reward = CalculateRewardValue();
            if (reward > 0)
            {
                StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount + reward);
            }

            // The not-yet-gold marker shows only when the level had fewer than 3 stars both before
            // and after this game.
            if (endStarCount < 3 && startStarCount < 3)
            {
                if (notEarnedGoldYetObject != null)
                {
                    notEarnedGoldYetObject.SetActive(true);
                }
            }

            if (doubleRewardButton != null)
            {
                // The button is offered only when something was paid and a currency-double video
                // ad is ready.
                doubleRewardButton.SetActive(reward > 0 && VideoAdRequest.IsVideoAdAvailable(VideoAdRequest.VideoAdVariant.CURRENCY_REWARD_DOUBLE));
            }

            // alreadyMax is true when the level was at 3 stars when the game started.
            if (startStarCount < 3)
            {
                OnCurrencyRewardCalculated(reward);
            }
            else
            {
                OnCurrencyRewardCalculated(reward, true);
            }
        }
    }

    private void HandleVideoWatched(Button obj)
    {
        if (doubleRewardButton != null)
        {
            doubleRewardButton.SetActive(false);
        }

        // Recomputes the same reward, since the start and end stars have not changed, and credits
        // it again; 2*reward is then the total paid for this game.
        var reward = CalculateRewardValue();
        if (reward > 0)
        {
            StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount + reward);
            OnCurrencyRewardCalculated(2*reward);
        }
    }

    /// <summary>
    /// Each star gained is worth a quarter of the configured reward, and reaching 3 stars adds one
    /// more quarter, so going from 0 to 3 pays the whole reward. For example, with reward 100,
    /// start 1 and end 3: (int)(100*0.5) = 50, plus (int)(100*0.25) = 25, gives 75. The result is 0
    /// unless the game completed, the stars rose and the start was below 3.
    /// </summary>
    private int CalculateRewardValue()
    {
        
        const float fourthStarValue = 0.25f;
        int value = 0;
        endStarCount = GameManager.Instance.Score.StarCount;

        if (GameManager.Instance.GameResult == GameResult.Completed && endStarCount - startStarCount > 0 && startStarCount < 3)
        {
            // The int cast truncates, so with reward 10 and one star gained, 10*0.25 = 2.5 becomes
            // 2.
            value = (int)((int)rewardParameter*((endStarCount - startStarCount)*fourthStarValue));
            if (endStarCount == 3)
            {
                value += (int)((int)rewardParameter*fourthStarValue);
            }

            return value;
        }

        return 0;
    }

    #region Events
    /// <summary>
    /// Raised when the currency reward has been calculated
    /// </summary>
    public Action<int, bool> CurrencyRewardCalculated;

    private void OnCurrencyRewardCalculated(int amount, bool alreadyMax = false)
    {
        if (CurrencyRewardCalculated != null)
        {
            CurrencyRewardCalculated(amount, alreadyMax);
        }
    }
    #endregion
}
