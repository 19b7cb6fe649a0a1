/*
 * Starts the app once: a component kept across scene loads shows an activity view, does static ad
 * setup and waits for the plugin manager's ready event before initializing each subsystem in
 * sequence. When that finishes, it sets the initialized flag, hides the activity view, raises
 * InitializedEvent and leaves the loading scene for the menu. Each successful config refresh is
 * passed on as the static Refresh event.
 */
using UnityEngine;
using System;

public class ApplicationInitialization : MonoBehaviour
{
	private bool isInitialized = false;

	public static event Action Refresh;

	public static event Action InitializedEvent;

	private static ApplicationInitialization instance;

	/// <summary>
	/// Reading this can create the initializer GameObject if the scene has none.
	/// </summary>
	public static bool IsInitialized {
		get{ return Instance.isInitialized; }
	}

	private static ApplicationInitialization Instance {
		get {
			InitInstance ();
			return instance;
		}
	}
		
	private void Start()
	{
		//Не убирать этот сингтон
		EtceteraWrapper.ShowActivityView ();
		BuildVersionInfo.BuildVersion.Instance.Init ();

		DontDestroyOnLoad(gameObject);

		InitializeComponentsStatic ();
		PluginManager.RefreshConfigSuccessEvent += HandleRefreshConfigSuccessEvent;

		// The flag starts false and only OnInitialize sets it, so a fresh component waits for the
		// plugin manager here.
		if(!isInitialized){			
			PluginManager.PluginManagerIsReadyEvent += HandlePluginManagerIsReadyEvent;
			PluginManager.StartPluginManager ();
		}
		else{
			InitializeComponents();
			OnInitialize();
		}
	}

	/// <summary>
	/// If no instance is cached, this reuses a component found in the scene or else creates one.
	/// </summary>
	public static void InitInstance(){
		if (instance == null) {
			if (ExistsOnScene ()) {//нужно для проверки, что генератор существует, если был случай что забыли добавить генератор на сцену
				instance = FindObjectOfType (typeof(ApplicationInitialization)) as ApplicationInitialization;
				return;
			}
			instance = CreateInitializator ();
		}
	}

	private static ApplicationInitialization CreateInitializator()
	{
		var go = new GameObject ("ApplicationInitializer", typeof(ApplicationInitialization));

		return go.GetComponent<ApplicationInitialization> ();
	}

	private static bool ExistsOnScene(){
		return FindObjectOfType (typeof(ApplicationInitialization)) != null;
	}

	private void HandleRefreshConfigSuccessEvent ()
	{
		OnRefresh ();
	}

	private void HandlePluginManagerIsReadyEvent ()
	{
		InitializeComponents ();
		OnInitialize ();
	}

	private void InitializeComponentsStatic()
	{		
		AdManager.InitStatic ();//самый первый вызов - элемент статический, нет одноименного метода у CQDPluginAgent
	}

	private void InitializeComponents()
	{
		UnitySceneManager.InitScenes ();
		Performance.DevicePerformance.Instance.InitPerformance ();
		IAP.StoreManager.Instance.InitInApps ();
		InstalledAppsBase.Instance.InitIDList ();
		PluginAgents.StatsTrackingController.Instance.Init ();
        VideoAdRequest.InitVideoAds();
        AdvertIconManager.Instance.InitIcons ();
		PluginAgents.CustomPluginAgent.Init ();
		DevGUITools.Instance.Init ();
		ParkingGame.Statistics.StatisticsManager.Instance.Init ();
		GameStateAgent.Init ();
		ControllerMenuSupport.ControllerMenuSupportAgent.Init ();
		PluginAgents.ValvitixAsyncMultiplayer.ValvitixAsyncMultiplayerManager.Init ();
	}

	private void LeaveLoadingScene(){
		if (UnitySceneManager.CurrentSceneEquals (UnitySceneManager.LoadingSceneName)) {
			UnitySceneManager.LoadUnityScene (UnitySceneManager.MenuSceneName);
		}
	}

	private void OnRefresh ()
	{
		// Copying to a local keeps the null check and the call on the same delegate, even if the
		// last subscriber unsubscribes in between.
		Action handler = Refresh;
		if (handler != null)
			handler ();
	}

    private void OnInitialize()
    {
		// The flag is set before the event fires, so handlers that read IsInitialized see true.
		isInitialized = true;
		EtceteraWrapper.HideActivityView ();
		Action handler = InitializedEvent;
		if (handler != null)
			handler();
		
		// The switch to the menu runs after the event handlers and only from the loading scene.
		LeaveLoadingScene ();
    }
}
