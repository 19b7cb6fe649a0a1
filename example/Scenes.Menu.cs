using System;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using UnityEngine;

/// <summary>The menu's parts: the mission list's counters and rewards, the loading hint, and the end screen's next-mission buttons.</summary>
public static partial class Scenes
{
    /// <summary>The hint bubble on the loading screen.</summary>
    static void LoadingHint()
    {
        HintsBox hints = Add<HintsBox>("HintBubble", GameObject.Find("Loading").transform);
        hints.border = hints.gameObject.AddComponent<exSpriteBorder>();
        hints.hintFont = Font("Hint", hints.transform);
    }

    /// <summary>The mission and star counters, the free-coins button, and a free-drive button that loads the game.</summary>
    static void MissionMenu()
    {
        Transform levels = GameObject.Find("Levels").transform;

        MissionCountForCurrentGameMode modeCount = Add<MissionCountForCurrentGameMode>("ModeMissions", levels);
        modeCount.title = modeCount.gameObject.AddComponent<exSpriteFont>();
        modeCount.imagesParent = Obj("VehicleImages", levels).transform;
        Obj("Vehicle7", modeCount.imagesParent);
        Obj("Vehicle6", modeCount.imagesParent);
        MissionCountForAllGameModes allCount = Add<MissionCountForAllGameModes>("AllMissions", levels);
        allCount.title = allCount.gameObject.AddComponent<exSpriteFont>();
        MissionCountForSpecifiedVehicle card = Add<MissionCountForSpecifiedVehicle>("TruckCard", levels);
        card.gameObject.AddComponent<GarageVehicleTypeID>().vehicleType = VehicleType.Vehicle7;
        card.stateUnlocked = Obj("Unlocked", card.transform);
        card.stateLocked = Obj("Locked", card.transform);
        card.spriteText = Font("TruckMissions", card.stateUnlocked.transform);

        AnimatedStarDisplay stars = Add<AnimatedStarDisplay>("Stars", levels);
        stars.vehicleType = VehicleType.Vehicle7;
        stars.starDisplay = Add<StarDisplay>("StarDisplay", stars.transform);
        stars.starDisplay.titleFont = Font("Difficulty", stars.starDisplay.transform);
        stars.starDisplay.starCountFont = Font("StarCount", stars.starDisplay.transform);

        Transform main = GameObject.Find("MainMenu").transform;
        DisplayCurrencyRewardCount freeCoins = Add<DisplayCurrencyRewardCount>("FreeCoins", main);
        freeCoins.addCurrencyCommand = Gui<AddCurrencyCommand>("VideoCoinsButton", main, -400f, -200f);
        freeCoins.itemCountDisplay = new[] { Obj("FreeCoinsCount", freeCoins.addCurrencyCommand.transform, typeof(exSpriteFont), typeof(Label), typeof(DisplayItemCount)).GetComponent<DisplayItemCount>() };
        freeCoins.itemCountDisplay[0].animate = false;
        Gui<LoadLevelCommand>("FreeDriveButton", main, 400f, -200f).levelName = UnitySceneManager.GameSceneName;
    }

    /// <summary>A mission button with its score, time, description, distance and reward.</summary>
    static GameObject DetailedMissionButton()
    {
        MissionButton button = MissionButton().GetComponent<MissionButton>();
        button.levelScore = Text("Score", button.transform);
        button.levelTime = Text("Time", button.transform);
        button.description = Text("Description", button.transform);
        button.distance = Text("Distance", button.transform);
        button.reward = Text("Reward", button.transform);
        return button.gameObject;
    }

    /// <summary>
    /// The end screen's buttons to go on: to the next mission (shown while it is unlocked), to the first mission of the
    /// vehicle on offer; and the popup that unlocks a locked mission for a video ad.
    /// </summary>
    static void NextMissionButtons()
    {
        Transform end = GameObject.Find("EndScreen").transform;
        Gui<Button>("NextMission", end, 300f, -240f, 200f, 70f).gameObject.AddComponent<SkipButtonDisabler>().state = true;
        // In front of the end screen's own touch area.
        Gui<LoadNewCarLevelCommand>("NewCarMission", end, 0f, -240f, 200f, 70f).transform.localPosition += Vector3.back * 10f;
        Transform popup = Window("UnlockLevel").transform;
        UnlockLevel unlock = Add<UnlockLevel>("UnlockMission", popup);
        unlock.missionName = Font("UnlockTitle", popup);
        unlock.unlockLevel = Gui<Button>("UnlockByVideo", popup, -230f, -140f);
        unlock.unlockAllLevels = Gui<Button>("UnlockAll", popup, 230f, -140f);
    }
}
