using IAP;
using ParkingGame.HUDScaler;
using UnityEngine;

/// <summary>The parts of the scenes that show the platform services: store, video ads, cross-promotion, cloud, quality.</summary>
public static partial class Scenes
{
    /// <summary>
    /// The screen dimmer that purchases and video ads put up (one layer per DimmLayer), the back and menu keys, the
    /// settings menu: its close button in the top left corner, a button that opens the credits, a selector of three
    /// states, and the social rewards on a grid.
    /// </summary>
    public static void CommonServices()
    {
        DimmManager dimmer = Add<DimmManager>("DimmManager");
        dimmer.layers = new[] { Animation(Obj("Everything", dimmer.transform)), Animation(Obj("TotalBlack", dimmer.transform)) };
        Add<BackButtonHandler>("BackButtonHandler");

        Transform settings = SlidingMenu("Settings", MenuWindowType.Content).transform;
        CorneredElement close = Gui<CloseMenuCommand>("CloseSettings", settings, 0f, 0f, 100f, 100f).gameObject.AddComponent<CorneredElement>();
        close.GetComponent<CloseMenuCommand>().menuName = "Settings";
        close.screenEdgePosition = ScreenEdgePosition.TopLeft;
        close.placeByCollider = true;
        close.setLocalPosition = true;
        close.margin = new Vector2(10f, 10f);
        Gui<OpenMenuCommand>("CreditsButton", settings, 0f, 200f).menuName = "Credits";
        EnablingStateControll selector = Gui<EnablingStateControll>("Selector", settings, 0f, -200f, 300f, 100f);
        selector.maxState = 2;
        selector.defaultState = 1;
        selector.states = new GameObject[3];
        for (int i = 0; i < 3; i++) selector.states[i] = Obj("State" + i, selector.transform);
        PlaceBoundsObjectsOnGrid social = Add<PlaceBoundsObjectsOnGrid>("SocialRewards", settings);
        social.bounds = new Bounds(Vector3.zero, new Vector3(400f, 100f, 0f));
        social.boundsObjects = new[] { Quad("FacebookLike", social.transform, 0f, 0f, 180f, 80f).AddComponent<BoundsObject>(), Quad("TwitterFollow", social.transform, 0f, 0f, 180f, 80f).AddComponent<BoundsObject>() };
        // Each reward shows while the plugin offers it and the player has not yet liked or followed.
        Add<ShowElementWithFacebookLiked>("LikeReward", social.boundsObjects[0].transform);
        Add<ShowElementWithTwitterFollowed>("FollowReward", social.boundsObjects[1].transform);
    }

    /// <summary>
    /// The play menu with a cross-promotion icon place, the cloud-save info, an A/B-tested play button, and buttons
    /// shown by store readiness, consent, offer wall, rating and video-ad availability.
    /// </summary>
    public static void MenuServices()
    {
        AdvertIconPlacement icon = Add<AdvertIconPlacement>("AdvertIcon", Window("Play").transform);
        Shape(icon.gameObject, Vector3.zero, new Vector3(100f, 100f, 0f)).transform.localPosition = new Vector3(400f, 200f, 0f);

        MenuWindow cloudInfo = HidingWindow("CloudInfo");
        cloudInfo.windowType = MenuWindowType.PopupWindow;
        Gui<SaveToCloudCommand>("SaveToCloudButton", cloudInfo.transform, 0f, -250f);
        Add<OpenCloudPopupAfterFirstPurchase>("CloudInfoAfterFirstPurchase");
        Add<ShowElementWithStoreInitialized>("RestoreButton").stateWithStoreInitialized = true;
        Add<ShowWithInternetReady>("ConsentButton").showWithInternetReady = true;
        Add<ShowElementWithOfferWall>("FreeCoinsButton");
        Add<ShowElementWithRateThisAppAvailable>("RateButton");

        Variants play = Gui<Variants>("PlayVariants", null, -500f, -250f);
        play.VariantType = "PLAY";
        play.ButtonVariants = new[] { Obj("Green", play.transform), Obj("Red", play.transform) };
        Add<VariantsManager>("VariantsManager").ExperimentsTable = new[] { play };
    }

    /// <summary>The periodic ad of free drive with its countdown popup, the cross-promotion banner, and the game servers' clients.</summary>
    public static void GameServices()
    {
        MenuWindow popup = Window("AutoAdPopup");
        popup.windowType = MenuWindowType.PopupWindow;
        AutoAdvertMenu autoAdvert = Add<AutoAdvertMenu>("AutoAdvertMenu");
        autoAdvert.enabledGameModes = new[] { GameMode.Sandbox };
        autoAdvert.videoAdVariant = VideoAdRequest.VideoAdVariant.FREE_ROAM_AUTO_AD;
        autoAdvert.removeAdsIAP = IAPItemID.iap_deluxe;
        autoAdvert.timeUntilAdLabel = Obj("Countdown", popup.transform, typeof(exSpriteFont), typeof(Label)).GetComponent<Label>();
        ShowInMode banner = Add<ShowInMode>("CrossPromoBanner");
        foreach (ModeObject app in banner.objects)
        {
            app.collider = Add<ObserverCollider>(app.appID, banner.transform);
        }
        Add<SettingsLoader>("SettingsLoader");
        Add<CyroRex.ServerConnect>("ServerConnect");
    }

    /// <summary>What sets the graphics quality before anything is drawn: per device, by memory and screen, and for the camera.</summary>
    public static void GraphicsQuality()
    {
        HookBehaviour quality = Add<HookBehaviour>("QualityByDevice");
        quality.functionality = Performance.PerformanceFunctionality.QUALITY_SETTINGS;
        quality.DevicesClass = new[] { new HookBehaviour.QualityDeviceChange { deviceType = Performance.iOSDeviceType.iPad, qualitySettingName = "Fastest" } };
        Camera cam = Add<Camera>("MainCamera");
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<CameraQualitySettings>().checkForTestSlowDevice = true;
        TextureQualityLoader textures = Add<TextureQualityLoader>("TextureQuality");
        textures.materialData = new[] { new TextureQualityLoader.MaterialData { material = new Material(Shader.Find("Diffuse")),
            pathHiResAndroid_no_alpha = "Textures/Atlas_hd", pathLowResAndroid_no_alpha = "Textures/Atlas_sd" } };
    }
}
