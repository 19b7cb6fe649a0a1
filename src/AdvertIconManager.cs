/*
 * Tracks ad icon placements in the scene, grouped by IconPlacementVariant, and registers their
 * screen position and size with the plugin while the matching menu is open. MenuManager open and
 * close events switch a variant on or off. Popup menus, the rate-app dialog and store purchases
 * hide active icons through a shared counter, so icons return only when the last popup closes. A
 * scene load unregisters everything and resets state, and InitIcons must run before menu changes
 * are seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvertIconManager
{
	/// <summary>
	/// Placements per variant, sorted by ascending priority after each registration; no shown code
	/// removes a key, even when its list empties.
	/// </summary>
	private Dictionary<IconPlacementVariant, List<AdvertIconPlacement>> iconPlacements;
	/// <summary>
	/// True while the variant's menu is open; a variant missing from the map counts as inactive.
	/// </summary>
	private Dictionary<IconPlacementVariant, bool> variantState;
	/// <summary>
	/// Number of popups currently hiding the icons.
	/// </summary>
	private int hidePopupCounter;
	/// <summary>
	/// Set while a store purchase has hidden the icons, so the two purchase-start events add only
	/// one popup count.
	/// </summary>
	private bool hidenByStore;

	/// <summary>
	/// Links a menu name to the icon variant it shows; a null sceneName matches in any scene.
	/// </summary>
	public class MenuVariantData
	{
		public string menuName;
		public IconPlacementVariant variant;
		public string sceneName;

		public MenuVariantData(string menuName, IconPlacementVariant variant, string sceneName)
		{
			this.menuName = menuName;
			this.variant = variant;
			this.sceneName = sceneName;
		}
	}

	AdvertIconManager()
	{
		iconPlacements = new Dictionary<IconPlacementVariant, List<AdvertIconPlacement>>();
		variantState = new Dictionary<IconPlacementVariant, bool>();

		hideIconsMenus = new List<string>()
		{
			"SkipLevel",
			"UnlockLevel",
			"Settings",
			"VideoAdCanceledMenu",
			"VideoAdNotAvailableMenu",
			"CongratulationsMenu",
			"CloudInfo"
		};

		// CongratulationsMenu reuses the end-game variant, so it shows the placements registered
		// for GameSceneEndGameMenu.
		menuVariants = new List<MenuVariantData>()
		{
			new MenuVariantData("Play", IconPlacementVariant.MenuScenePlayMenu, UnitySceneManager.MenuSceneName),
			new MenuVariantData("Levels", IconPlacementVariant.CommonSceneLevelsMenu, null),
			new MenuVariantData("EndGameMenu", IconPlacementVariant.GameSceneEndGameMenu, UnitySceneManager.GameSceneName),
			new MenuVariantData("Garage", IconPlacementVariant.MenuSceneGarageMenu, UnitySceneManager.MenuSceneName),
			new MenuVariantData("CongratulationsMenu", IconPlacementVariant.GameSceneEndGameMenu, null)
		};

		IAP.StoreManager.Instance.InAppPurchuaseStarted += HandleInAppPurchuaseStarted;
		IAP.StoreManager.Instance.InAppPurchuaseStoreKitStarted += HandleInAppPurchuaseStarted;
		IAP.StoreManager.Instance.InAppPurchuaseSuccess += RestoreIconsOnFinishedPurchase;
		IAP.StoreManager.Instance.InAppPurchuaseFail += RestoreIconsOnFinishedPurchase;
		PluginManager.RateThisAppWasOpenEvent += HandleRateThisAppOpenEvent;
		PluginManager.RateThisAppSuccessEvent += HandleRateThisAppSuccessEvent;
		PluginManager.RateThisAppFailEvent += HandleRateThisAppFailEvent;
	}

	void RestoreIconsOnFinishedPurchase(string item)
	{
		// Restores only when the purchase hid the icons and no hide-list menu is open; otherwise
		// hidenByStore stays set.
		if (hidenByStore == true && IsHideMenuOpen() == false)
		{
			CoroutineHost.HostCoroutine (WaitAndRestoreIcons ());
		}
	}

	IEnumerator WaitAndRestoreIcons ()
	{
		yield return 0;
		hidenByStore = false;
		TryShowIconsOnClosePopup ();
	}

	void HandleInAppPurchuaseStarted(string obj)
	{
		// Both start events land here; the flag lets only the first add a popup count, and nothing
		// is counted while a hide-list menu is already open.
		if (hidenByStore == false && IsHideMenuOpen() == false)
		{
			hidenByStore = true;
			TryHideIconsOnOpenPopup ();	
		}
	}

	bool IsHideMenuOpen()
	{
		for (int i = 0; i < hideIconsMenus.Count; i++)
		{
			MenuWindow menu = MenuManager.Instance.GetMenu(hideIconsMenus[i]);
			if (menu != null && menu.CurrentMenuState == MenuWindow.MenuState.Open)
			{
				return true;
			}
		}
		return false;
	}

	public void InitIcons()
	{
		// Subscribes through MenuManager.Instance and scene loading; menus opened earlier are not
		// seen, apart from the current one replayed below.
		MenuManager.Instance.MenuOpened += HandleMenuOpened;
		MenuManager.Instance.MenuOpen += HandleMenuOpen;
		// manually call to handle menus that were already opened before the icons manager init
		if (MenuManager.Instance.CurrentMenu != null) 
		{
			HandleMenuOpened (MenuManager.Instance.CurrentMenu);
		}
		MenuManager.Instance.MenuClose += HandleMenuClose;
		MenuManager.Instance.MenuClosed += HandleMenuClosed;
		UnitySceneManager.LoadSceneStarted += HandleLoadSceneStarted;
	}

	public bool IconsAvailable()
	{
		return false;
	}

	void HandleRateThisAppOpenEvent()
	{
		TryHideIconsOnOpenPopup();
	}
	void HandleRateThisAppFailEvent()
	{
		TryShowIconsOnClosePopup();
	}
	void HandleRateThisAppSuccessEvent()
	{
		TryShowIconsOnClosePopup();
	}

	void HandleMenuOpen(MenuWindow menu)
	{
		if (hideIconsMenus.Contains(menu.name))
		{
			TryHideIconsOnOpenPopup();
		}
	}

	void HandleMenuClosed(MenuWindow menu)
	{
		if (hideIconsMenus.Contains(menu.name))
		{
			TryShowIconsOnClosePopup();
		}
	}

	void HandleMenuOpened(MenuWindow menu)
	{
		// Every entry whose scene matches, or that has no scene, is tried; TryShowIconsOnMenu then
		// keeps only entries whose menuName equals the opened menu.
		for (int i = 0; i < menuVariants.Count; i++)
		{
			if (menuVariants[i].sceneName == null ||
				UnitySceneManager.CurrentSceneEquals(menuVariants[i].sceneName))
			{
				TryShowIconsOnMenu(menu, menuVariants[i].menuName, menuVariants[i].variant);		
			}
		}
	}

	void HandleMenuClose(MenuWindow menu)
	{
		for (int i = 0; i < menuVariants.Count; i++)
		{
			if (menuVariants[i].sceneName == null ||
				UnitySceneManager.CurrentSceneEquals(menuVariants[i].sceneName))
			{
				TryHideIconsOnMenu(menu, menuVariants[i].menuName, menuVariants[i].variant);		
			}
		}
	}

	void TryShowIconsOnMenu(MenuWindow menu, string menuName, IconPlacementVariant placementVariant)
	{
		if (menu.name == menuName)
		{
			// The state is stored even with no placement registered yet, so RegisterClient can
			// show a late placement at once.
			variantState[placementVariant] = true;
			if (iconPlacements.ContainsKey(placementVariant))
			{
				ShowIcons (placementVariant);		
			}
		}
	}

	void TryShowIconsOnClosePopup()
	{
		foreach (IconPlacementVariant iconPlacementVatiant in System.Enum.GetValues(typeof(IconPlacementVariant)))
		{
			bool variantActivated;
			if (variantState.TryGetValue(iconPlacementVatiant, out variantActivated))
			{
				if (variantActivated && iconPlacements.ContainsKey(iconPlacementVatiant))
				{
					// Only the last open popup restores icons. Example: two popups raise the
					// counter 0→1 (hide) and 1→2; closing them gives 2→1 with no show, then 1→0
					// with icons shown.
					if (hidePopupCounter == 1)
					{
						ShowIcons(iconPlacementVatiant);
					}
				}
			}
		}
		// Decrements only when the counter is positive, keeping it balanced with
		// TryHideIconsOnOpenPopup.
		if (hidePopupCounter > 0)
		{
			hidePopupCounter--;
		}
	}

	void TryHideIconsOnMenu(MenuWindow menu, string menuName, IconPlacementVariant placementVariant)
	{
		if (menu.name == menuName)
		{
			variantState[placementVariant] = false;
			if (iconPlacements.ContainsKey(placementVariant))
			{
				HideIcons (placementVariant, 0f);		
			}
		}
	}

	void TryHideIconsOnOpenPopup()
	{
		bool needToHideIcons = false;
		foreach (IconPlacementVariant iconPlacementVatiant in System.Enum.GetValues(typeof(IconPlacementVariant)))
		{
			bool variantActivated;
			if (variantState.TryGetValue(iconPlacementVatiant, out variantActivated))
			{
				if (variantActivated && iconPlacements.ContainsKey(iconPlacementVatiant))
				{
					needToHideIcons = true;
					if (hidePopupCounter == 0)
					{
						HideIcons(iconPlacementVatiant, 0f);
					}
				}
			}
		}
		// The counter rises only if some active variant had placements, while the close path
		// decrements whenever it is above 0.
		if (needToHideIcons)
		{
			hidePopupCounter++;
		}
	}

	void HandleLoadSceneStarted(string obj)
	{
		// Clears variant state, the popup count and the store flag for the next scene;
		// iconPlacements itself is not cleared here.
		HideAllIcons(0f);
		variantState.Clear();
		hidePopupCounter = 0;
		hidenByStore = false;
	}

	public void RegisterClient(AdvertIconPlacement placement)
	{
		List<AdvertIconPlacement> list;
		if (!iconPlacements.TryGetValue(placement.iconVariant, out list))
		{
			list = new List<AdvertIconPlacement>();
			iconPlacements[placement.iconVariant] = list;
		}
		list.Add(placement);

		bool variantActivated;
		// A placement joining an already active variant is shown at once; otherwise it waits for
		// its menu to open.
		if (variantState.TryGetValue(placement.iconVariant, out variantActivated))
		{
			if (variantActivated)
			{
				ShowIcon(placement);		
			}
		}
		// Sorting happens after the immediate show, so priority only orders later ShowIcons and
		// HideIcons passes.
		list.Sort((AdvertIconPlacement a, AdvertIconPlacement b) => a.priority.CompareTo(b.priority));
	}

	public void RemoveClient(AdvertIconPlacement placement)
	{
		List<AdvertIconPlacement> list;
		if (iconPlacements.TryGetValue(placement.iconVariant, out list))
		{
			if (list.Contains(placement))
			{
				HideIcon(placement, 0f);
				list.Remove (placement);
			}

			// When the list ends up empty, the placement's stored position is unregistered again;
			// the empty list stays, so HasIconVarian remains true for that variant.
			if (list.Count == 0) {
				HideIcon (placement, 0f);
				list.Remove (placement);
			}
		}
	}

	public void ShowIcons(IconPlacementVariant placementVariant)
	{
		List<AdvertIconPlacement> placementList;
		if (iconPlacements.TryGetValue(placementVariant, out placementList))
		{
			for (int i = 0; i < placementList.Count; i++)
			{
				ShowIcon(placementList[i]);
			}
		}
	}

	void ShowIcon(AdvertIconPlacement iconPlacement)
	{
		// WorldToScreenPoint gives pixel coordinates; they are truncated and stored on the
		// placement because HideIcon unregisters by these same stored values.
		Vector2 viewportPoint = PlacementManager.Instance.Cam.WorldToScreenPoint (iconPlacement.transform.position);
		iconPlacement.PositionX = (int)viewportPoint.x;
		iconPlacement.PositionY = (int)viewportPoint.y;

		int iconSizeInPix = CalculateIconScreenSize(iconPlacement);
		PluginManager.RegisterInteractiveIconPlace(iconPlacement.PositionX, iconPlacement.PositionY, iconSizeInPix);
	}

	public void HideIcons(IconPlacementVariant placementVariant, float hideAnimationTime)
	{
		List<AdvertIconPlacement> placementList;
		if (iconPlacements.TryGetValue(placementVariant, out placementList))
		{
			for (int i = 0; i < placementList.Count; i++)
			{
				HideIcon(placementList[i], hideAnimationTime);
			}
		}
	}

	void HideIcon(AdvertIconPlacement iconPlacement, float hideAnimationTime)
	{
		PluginManager.UnregisterInteractiveIconPlace(iconPlacement.PositionX, iconPlacement.PositionY, hideAnimationTime);
	}

	/// <summary>
	/// Deactivate all icons. It will be inetionaly triggered before load new scene to guarantee that all previous icons will be hided without animation
	/// </summary>
	/// <param name="hideAnimationTime">Hide animation time.</param>
	public void HideAllIcons(float hideAnimationTime)
	{
		foreach (var placementItem in iconPlacements)
		{
			for(int i = 0; i < placementItem.Value.Count; i++)
			{
				PluginManager.UnregisterInteractiveIconPlace(placementItem.Value[i].PositionX, placementItem.Value[i].PositionY, hideAnimationTime);
			}
		}
		// Keys are copied first because assigning through the indexer while enumerating the
		// dictionary's own key collection throws.
		List<IconPlacementVariant> keys = new List<IconPlacementVariant>(variantState.Keys);
		foreach (IconPlacementVariant key in keys)
		{
			variantState [key] = false;
		}
	}

	int CalculateIconScreenSize(AdvertIconPlacement iconPlacement)
	{
		float cameraSize = PlacementManager.Instance.Cam.orthographicSize;
		// orthographicSize is half the view height in world units and extents.y is half the bounds
		// height, so this ratio is the bounds' share of screen height. Example: extents.y 1, size
		// 5 and a 1080-pixel screen give 0.2 × 1080 = 216 pixels.
		float boundsSize = iconPlacement.Bounds.extents.y / cameraSize;
		float screenSize = Screen.height * boundsSize;
		return (int)screenSize;
	}

	public int GetVariantIconCount(IconPlacementVariant variant)
	{
		List<AdvertIconPlacement> placementList;
		if (iconPlacements.TryGetValue(variant, out placementList))
		{
			return placementList.Count;
		}
		return 0;
	}

	public bool HasIconVarian(IconPlacementVariant variant)
	{
		return iconPlacements.ContainsKey (variant);
	}

	/// <summary>
	/// Width/height at or above 1.7277777 takes the wide branch, so 1920×1080 (1.78) goes there.
	/// There a ratio at least 4/3 of that threshold (2520×1080, 2.33) is Aspect_21x9, and narrower
	/// is Aspect_16x9. 1024×768 (1.33) falls through to Aspect_4x3.
	/// </summary>
	public bool ScreenVariantMatch(AdIconScreenVariant iconScreenVariant)
	{
		// Any variant
		if (iconScreenVariant == AdIconScreenVariant.Any)
		{
			return true;
		}

		const float motorMadnessScreenMinRatio = 1.7277777f;
		if ((float)PlacementManager.ScreenWidth / PlacementManager.ScreenHeight >= motorMadnessScreenMinRatio)
		{
			const float normalAspectRatio = 4f / 3f;
			// This threshold works out to about 2.304 (1.7277777 × 4/3).
			if ((float)PlacementManager.ScreenWidth / PlacementManager.ScreenHeight / motorMadnessScreenMinRatio >= normalAspectRatio)
			{
				return iconScreenVariant == AdIconScreenVariant.Aspect_21x9;
			}
			else
			{
				return iconScreenVariant == AdIconScreenVariant.Aspect_16x9;
			}
		}
		return iconScreenVariant == AdIconScreenVariant.Aspect_4x3;
	}

	List<string> hideIconsMenus;
	List<MenuVariantData> menuVariants;

	static AdvertIconManager instance;

	public static AdvertIconManager Instance
	{
		get
		{
			// Created lazily on first access; the private constructor subscribes to store and
			// rate-app events at that moment, and those subscriptions are never removed.
			if (instance == null)
			{
				instance = new AdvertIconManager();
			}
			return instance;
		}
	}

}
