using System;
using IAP;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using UnityEngine;

/// <summary>
/// The menus' parts: the mission list's counters and rewards, the game-mode menu, the coin prompts and the coin shop,
/// the mission unlock popup, the loading hint; in the game the end screen's buttons and popups and the HUD's labels.
/// Popups and the game-mode menu slide in from the right and stand off screen while closed.
/// </summary>
public static partial class Scenes
{
    /// <summary>The hint bubble on the loading screen.</summary>
    static void LoadingHint()
    {
        HintsBox hints = Add<HintsBox>("HintBubble", GameObject.Find("Loading").transform);
        hints.border = hints.gameObject.AddComponent<exSpriteBorder>();
        hints.hintFont = Font("Hint", hints.transform);
    }

    static Transform Popup(string name)
    {
        return SlidingMenu(name, MenuWindowType.PopupWindow).transform;
    }

    /// <summary>A button with a blank shape of its size, so that a grid can measure it.</summary>
    static T GridButton<T>(string name, Transform parent) where T : Component
    {
        T button = Gui<T>(name, parent, 0f, 0f, 180f, 80f);
        Shape(button.gameObject, Vector3.zero, new Vector3(180f, 80f, 0f)).AddComponent<BoundsObject>();
        return button;
    }

    /// <summary>
    /// The mission and star counters, and the free-coins button, which pulses and pays the video reward once a
    /// reward video has been watched.
    /// </summary>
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
        ConditionalButton videoCoins = Gui<ConditionalButton>("VideoCoinsButton", main, -400f, -200f);
        videoCoins.conditionFullfiledAction = ConditionalButton.ConditionFullfiledAction.Immediate;
        WatchVideoAdCondition video = videoCoins.gameObject.AddComponent<WatchVideoAdCondition>();
        video.videoAdVariant = VideoAdRequest.VideoAdVariant.CURRENCY_REWARD;
        video.videosMenuName = string.Empty;
        video.closeMenuWhenFinished = false;
        freeCoins.addCurrencyCommand = videoCoins.gameObject.AddComponent<AddCurrencyCommand>();
        videoCoins.gameObject.AddComponent<Poping>().CanPoping = true;
        freeCoins.itemCountDisplay = new[] { Obj("FreeCoinsCount", videoCoins.transform, typeof(exSpriteFont), typeof(Label), typeof(DisplayItemCount)).GetComponent<DisplayItemCount>() };
        freeCoins.itemCountDisplay[0].animate = false;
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
    /// The game-mode menu, which the Play button opens once a difficulty pack is owned: a button for each difficulty
    /// (the packs' ones pass with the pack or enough stars, else open the stars popup) that opens the mission list,
    /// and free drive, which starts at once; laid out in the remote order.
    /// </summary>
    static void GameModeMenu()
    {
        Transform menu = SlidingMenu("GameMode", MenuWindowType.Content).transform;
        Transform modes = Quad("GameModes", menu, 0f, -100f, 1000f, 80f).transform;
        modes.gameObject.AddComponent<PlaceChildrenReorderedOnGrid>();
        GridButton<SetGameModeCommand>("Mode1Normal", modes);
        IAPItemID[] packs = { IAPItemID.iap_level_Kids, IAPItemID.iap_level_Fun, IAPItemID.iap_level_Baby };
        for (int i = 0; i < packs.Length; i++)
        {
            GameDifficulty difficulty = (GameDifficulty)(i + 1);
            ConditionalButton button = GridButton<ConditionalButton>("Mode" + (i + 2) + difficulty, modes);
            StarOrIAPCondition stars = button.gameObject.AddComponent<StarOrIAPCondition>();
            stars.itemID = packs[i];
            stars.menuPopupName = "StarsPopup";
            button.gameObject.AddComponent<SetGameModeCommand>().gameDifficulty = difficulty;
        }
        SetGameModeCommand freeDrive = GridButton<SetGameModeCommand>("Mode5FreeDrive", modes);
        freeDrive.gameMode = GameMode.Sandbox;
        freeDrive.menuName = null;
        freeDrive.gameObject.AddComponent<LoadLevelCommand>().levelName = UnitySceneManager.GameSceneName;

        Gui<CloseMenuCommand>("CloseStars", Popup("StarsPopup"), 0f, -100f).menuName = "StarsPopup";
    }

    /// <summary>
    /// The mission list's other parts: the cross-promotion icon, a card offering the police car for coins, the
    /// square camera of the vehicle picture; the menu's background stretched to the screen; and the credits, a popup
    /// (over the settings that open it) whose lines roll while it is open.
    /// </summary>
    static void LevelsMenuExtras(Transform levels)
    {
        AdvertIconPlacement icon = Add<AdvertIconPlacement>("LevelsAdvertIcon", levels);
        icon.iconVariant = IconPlacementVariant.CommonSceneLevelsMenu;
        Shape(icon.gameObject, Vector3.zero, new Vector3(100f, 100f, 0f)).transform.localPosition = new Vector3(-500f, 280f, 0f);
        Gui<OpenCurrencyCommonMenu>("PoliceCard", levels, 0f, 280f).vehicleType = VehicleType.Vehicle6;
        Camera vehicleCamera = Add<Camera>("VehicleCamera", levels);
        vehicleCamera.enabled = false;
        vehicleCamera.gameObject.AddComponent<SetCameraViewPort>().cam = vehicleCamera;

        Transform background = Obj("MenuBackground", null).transform;
        background.localPosition = new Vector3(0f, 0f, 900f);
        Quad("Picture", background, 0f, 0f, 640f, 400f).AddComponent<StretchBackgroundToScreen>();
        Add<exSpriteBorder>("Frame", background).gameObject.AddComponent<StretchBorderToScreen>();
        Obj("ScreenArea", background, typeof(BoxCollider), typeof(StretchBoxColliderToScreen));

        Credits credits = Add<Credits>("CreditsRoll", Popup("Credits"));
        credits.creditsSpeed = 100f;
        credits.hidingDistance = 20f;
        credits.parent = Obj("Lines", credits.transform).transform;
        Credit credit = Add<Credit>("Credit", credits.parent);
        credit.title = Font("Title", credit.transform);
        credit.person = Font("Person", credit.transform);
        credit.person.transform.localPosition = new Vector3(0f, -40f, 0f);
    }

    /// <summary>The popups' background: a dimmer that darkens while a popup of the store is open.</summary>
    static void PopupBackground(Transform background)
    {
        GameObject dim = Shape(Obj("Dimmer", background), Vector3.zero, new Vector3(1280f, 720f, 0f));
        dim.transform.localPosition = new Vector3(0f, 0f, 100f);
        dim.GetComponent<MeshFilter>().sharedMesh.vertices = new Vector3[4];
        BelsarioDimmer dimmer = dim.AddComponent<BelsarioDimmer>();
        dimmer.defaultColor = Color.clear;
        dimmer.animationTime = 0.25f;
        dimmer.menus = new System.Collections.Generic.List<BelsarioDimmer.DimHelperClass>();
        foreach (string menu in new[] { CurrencyMenus.CommonEnoughCurrencyMenuName, CurrencyMenus.CommonNotEnoughCurrencyMenuName, "Shop_Currency", "UnlockLevel" })
        {
            dimmer.menus.Add(new BelsarioDimmer.DimHelperClass { menuName = menu, dimColor = new Color(0f, 0f, 0f, 0.5f), goToDefaultOnMenuClose = true });
        }
    }

    /// <summary>
    /// The coin prompts for a vehicle: with enough coins its name, picture and price and a button that buys it;
    /// without, its price and a button that buys the smallest coin pack that covers it; each with a close button.
    /// </summary>
    static ConditionalButton CurrencyPrompts(string enoughName, string notEnoughName)
    {
        CurrencyMenus menus = Add<CurrencyMenus>(enoughName.Replace("EnoughMenu", "Menus"));

        Transform enough = Popup(enoughName);
        enough.SetParent(menus.transform, false);
        menus.EnoughCurrencyMenu = enough.GetComponent<MenuWindow>();
        menus.vehicleNameTxt = Text("VehicleName", enough);
        menus.vehicleNameTxt.transform.localPosition = new Vector3(0f, 150f, 0f);
        menus.imagesParent = Obj("VehicleImages", enough).transform;
        foreach (VehicleType vehicle in Enum.GetValues(typeof(VehicleType))) Obj(vehicle.ToString(), menus.imagesParent);
        menus.unlockCarDisplayIAPCurrencyCount = Price(enough);
        ConditionalButton buyVehicle = Gui<ConditionalButton>("BuyVehicle", enough, -150f, -100f);
        buyVehicle.conditionFullfiledAction = ConditionalButton.ConditionFullfiledAction.Immediate;
        menus.unlockCarCurrencyCondition = buyVehicle.gameObject.AddComponent<CurrencyOnlyCondition>();
        Gui<CloseMenuCommand>("Close", enough, 150f, -100f).menuName = enoughName;

        Transform notEnough = Popup(notEnoughName);
        notEnough.SetParent(menus.transform, false);
        menus.NotEnoughCurrencyMenu = notEnough.GetComponent<MenuWindow>();
        menus.notEnoughCurrencyIAPCurrencyCount = Price(notEnough);
        ConditionalButton buyCoins = Gui<ConditionalButton>("BuyCoins", notEnough, -150f, -100f);
        buyCoins.conditionFullfiledAction = ConditionalButton.ConditionFullfiledAction.Immediate;
        menus.buyCoinsPackIAPCondition = buyCoins.gameObject.AddComponent<IAPCondition>();
        Gui<CloseMenuCommand>("Close", notEnough, 150f, -100f).menuName = notEnoughName;
        return buyVehicle;
    }

    static DisplayIAPCurrencyCost Price(Transform parent)
    {
        return Obj("Price", parent, typeof(exSpriteFont), typeof(Label), typeof(DisplayIAPCurrencyCost)).GetComponent<DisplayIAPCurrencyCost>();
    }

    /// <summary>
    /// The coin shop: a button for each coin pack, laid out on a grid, and above them one for each difficulty pack and
    /// the deluxe pack; each bought with reward videos; and a continue bought with coins.
    /// </summary>
    static void CoinShop()
    {
        Transform shop = Popup("Shop_Currency");
        shop.gameObject.AddComponent<CurrencyIAPMenu>();
        Transform packs = Gui<PlaceChildrenOnGrid>("Packs", shop, 0f, -100f, 1000f, 80f).transform;
        IAPItemID[] ids = { IAPItemID.iap_currency_pack_3k, IAPItemID.iap_currency_pack_10k, IAPItemID.iap_currency_pack_25k, IAPItemID.iap_currency_pack_55k, IAPItemID.iap_currency_pack_100k };
        for (int i = 0; i < ids.Length; i++)
        {
            ConditionalButton pack = GridButton<ConditionalButton>("Pack" + (i + 1), packs);
            pack.conditionFullfiledAction = ConditionalButton.ConditionFullfiledAction.Immediate;
            pack.gameObject.AddComponent<IAPCondition>().itemID = ids[i];
        }
        Transform unlocks = Gui<PlaceChildrenOnGrid>("Unlocks", shop, 0f, 0f, 800f, 80f).transform;
        foreach (IAPItemID id in new[] { IAPItemID.iap_level_Kids, IAPItemID.iap_level_Fun, IAPItemID.iap_level_Baby, IAPItemID.iap_deluxe })
        {
            ConditionalButton unlock = GridButton<ConditionalButton>(id.ToString(), unlocks);
            unlock.conditionFullfiledAction = ConditionalButton.ConditionFullfiledAction.Immediate;
            unlock.gameObject.AddComponent<IAPCondition>().itemID = id;
        }
        Gui<CloseMenuCommand>("Close", shop, 0f, -200f).menuName = "Shop_Currency";
        Gui<BuyGameItemCommand>("BuyContinue", shop, -300f, -200f).itemID = GameItemID.continue_level;
    }

    /// <summary>The popup that unlocks a mission for a video ad, or all of them; and the popups for a cancelled or missing video.</summary>
    static void UnlockMissionPopup()
    {
        Transform popup = Popup("UnlockLevel");
        UnlockLevel unlock = Add<UnlockLevel>("UnlockMission", popup);
        unlock.missionName = Font("UnlockTitle", popup);
        unlock.unlockLevel = Gui<Button>("UnlockByVideo", popup, -230f, -140f);
        unlock.unlockAllLevels = Gui<Button>("UnlockAll", popup, 230f, -140f);
        foreach (string name in new[] { "VideoAdCanceledMenu", "VideoAdNotAvailableMenu" })
        {
            Gui<CloseMenuCommand>(name.Replace("Menu", "Close"), Popup(name), 250f, -230f).menuName = name;
        }
    }

    /// <summary>
    /// The end screen's buttons to go on: to the next mission (shown while it is unlocked) or, while it is locked, a
    /// skip that offers to unlock it for a video; and the coin prompt for the next vehicle with its own popups, whose
    /// buy button starts the bought vehicle's first mission.
    /// </summary>
    static void NextMissionButtons()
    {
        Transform end = GameObject.Find("EndScreen").transform;
        // In front of the end screen's own touch area.
        LoadNewCarLevelCommand next = Gui<LoadNewCarLevelCommand>("NextMission", end, 300f, -240f, 200f, 70f);
        next.transform.localPosition += Vector3.back * 10f;
        next.loadNextLevel = true;
        SkipLevelCommand skip = Gui<SkipLevelCommand>("SkipMission", end, 300f, -240f, 200f, 70f);
        skip.transform.localPosition += Vector3.back * 10f;
        skip.gameObject.AddComponent<SkipButtonDisabler>().state = false;
        Gui<OpenCurrencyEndScreenMenu>("BuyNextVehicle", end, 300f, -320f, 200f, 70f).transform.localPosition += Vector3.back * 10f;
        CurrencyPrompts(CurrencyMenus.EndScreenEnoughCurrencyMenuName, CurrencyMenus.EndScreenNotEnoughCurrencyMenuName).gameObject.AddComponent<LoadNewCarLevelCommand>();
    }

    /// <summary>
    /// The game's other menus and HUD parts: the rate popup after a configured success, the level's number and mode (slid off during dialogs), the level hints, the message
    /// bubble and the marker of a followed car.
    /// </summary>
    static void GameMenus()
    {
        Gui<CloseMenuCommand>("RateLater", Popup("RatePopup"), 0f, -100f).menuName = "RatePopup";

        Transform hud = GameObject.Find("GUICamera").transform;
        Transform info = Obj("LevelInfo", hud).transform;
        info.localPosition = new Vector3(-300f, 250f, 0f);
        Animation(info.gameObject);
        info.gameObject.AddComponent<HUDElementAnimationController>().guiMembers = new GUIMember[0];
        Text("LevelNumber", info).gameObject.AddComponent<SetLevelName>();
        Text("ModeName", info).gameObject.AddComponent<SetGameModeName>().displayNames = new[]
        {
            new SetGameModeName.GameModeDisplay { gameMode = GameMode.Required, displayName = "MISSIONS" },
            new SetGameModeName.GameModeDisplay { gameMode = GameMode.Sandbox, displayName = "FREE DRIVE" }
        };

        Hints.HintsManager hints = Add<Hints.HintsManager>("HintsManager", hud);
        hints.hintBorder = Animation(Obj("HintBorder", hints.transform));
        hints.hintBorderText = Font("HintText", hints.hintBorder.transform);

        MessageBubble bubble = Add<MessageBubble>("MessageBubble", hud);
        bubble.border = bubble.gameObject.AddComponent<exSpriteBorder>();
        bubble.font = Font("BubbleText", bubble.transform);
        bubble.offscreenAnimation = Animation(Obj("BubbleSlide", bubble.transform, typeof(BoxCollider)));
        bubble.offscreenAnimation.GetComponent<BoxCollider>().size = Vector3.zero;
        bubble.idleAnimation = Animation(Obj("BubbleIdle", bubble.transform));

        TranslatePosition marker = Add<TranslatePosition>("CarIndicator", hud);
        marker.clampToScreen = true;
        marker.isPointer = true;
    }

    /// <summary>A level's hint trigger (a level element): a sphere the vehicle drives into.</summary>
    static GameObject HintsTrigger()
    {
        return Obj("HintsTrigger", null, typeof(Hints.HintsTrigger));
    }
}
