#define GO11

using ParkingGame.Gameplay;
using Settings;
using System.Collections.Generic;

public class LoadNewCarLevelCommand : LoadLevelCommand
{
    public new static readonly Dictionary<int, int> enumToActualOrder = new Dictionary<int, int>
    {
    { 0,3 } ,
    { 1,7 } ,
    { 2,5 } ,
    { 3,4 } ,
    { 4,6 } ,
    { 5,2 } ,
    { 6,1 } ,
    { 7,0 } ,
    { 8,8 } ,
    { 9,9 } ,
};

    private string levelToLoad;
    private GameMode nextGameMode;
    // The end screen's next-mission button loads the next mission instead of a new car's first.
    public bool loadNextLevel;

    protected override void Awake()
    {
        base.Awake();

        GameManager.Instance.GameFinished += HandleLevelFinished;
        GameManager.Instance.LevelDataReloaded += HandleLevelFinished;

        levelName = UnitySceneManager.GameSceneName;
    }

    private void HandleLevelFinished()
    {
        nextGameMode = GameSettings.Instance.levelSettings.GameMode;
        gameObject.SetActive(GameManager.Instance.NextUnlocked);
        levelToLoad = GameManager.Instance.GetNextLevelName(ref nextGameMode, GameManager.Instance.LevelIndex);
    }


    protected override void HandlePressed(Button button)
    {
        if (loadNextLevel)
        {
            GameSettings.Instance.levelSettings.GameMode = nextGameMode;
            GameSettings.Instance.levelSettings.LevelName = levelToLoad;
            base.HandlePressed(button);
            return;
        }
#if GO11
        UnityEngine.Debug.LogError("CurrencyMenus.vehicleType " + CurrencyMenus.vehicleType);

        int carToOrderNumber = 0;
        if (enumToActualOrder.TryGetValue((int)CurrencyMenus.vehicleType, out carToOrderNumber))
        {
            carToOrderNumber = (carToOrderNumber * 5) + 1;
        }
        else
        {
            carToOrderNumber = 1;
        }

        string formatPath = "level";

        if (carToOrderNumber < 10)
        {
            formatPath += "0" + carToOrderNumber.ToString();
        }
        else
        {
            formatPath += carToOrderNumber;
        }

        UnityEngine.Debug.LogError("trying to load " + formatPath);




        GameSettings.Instance.levelSettings.LevelName = formatPath;
#endif
        base.HandlePressed(button);
    }
}
