/*
 * Tracks every registered MenuWindow by name and keeps two stacks. menuCycle holds content windows
 * in the order they were opened and serves as the back history. openPopups holds popups, with the
 * newest last. Opening a content window closes the current one, and GoBack reopens the previous
 * entry in menuCycle. Windows report their lifecycle through the On* methods, which raise the
 * matching events. A scene load clears the current content window and both stacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that manage menu elements.
/// </summary>
public class MenuManager
{
    public Dictionary<string, MenuWindow> MenuWindows
    {
        get
        {
            return menus;
        }
    }

    /// <summary>
    /// Keyed by menu name; registering a second window under the same name replaces the first.
    /// </summary>
    private Dictionary<string, MenuWindow> menus;
    
    public MenuWindow CurrentMenu { get; private set; }
    public MenuWindow CurrentPopupMenu { get; private set; }

    private List<MenuWindow> menuCycle;
    private List<MenuWindow> openPopups;

    /// <summary>
    /// True if any registered window that has isLockingMenu set is animating; windows without that
    /// flag are not counted.
    /// </summary>
    public bool IsAnimating
    {
        get
        {
            bool isMenuAnimationInProgress = false;

            foreach(var m in menus.Values)
            {
                isMenuAnimationInProgress |= (m.IsAnimating && m.isLockingMenu);
            }

            return isMenuAnimationInProgress;
        }
    }

    public int WindowsInCycle
    {
        get
        {
            if (menuCycle != null)
                return menuCycle.Count;
            else
                return 0;
        }
    }

    public List<MenuWindow> WindowsCycle
    {
        get
        {
            return menuCycle;
        }
    }

    public int OpenPopups
    {
        get
        {
            if (openPopups != null)
                return openPopups.Count;
            else
                return 0;
        }
    }

    private static MenuManager instance;

    /// <summary>
    /// Created on first access; it is a plain object, not a scene component.
    /// </summary>
    public static MenuManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MenuManager();
            }

            return instance;
        }
    }

    public MenuManager()
    {
        menus = new Dictionary<string, MenuWindow>();
        menuCycle = new List<MenuWindow>();
        openPopups = new List<MenuWindow>();
        UnitySceneManager.LoadSceneStarted += HandleLoadSceneStarting;
    }

    /// <summary>
    /// The menus dictionary and CurrentPopupMenu are left as they are here.
    /// </summary>
    void HandleLoadSceneStarting(string obj)
    {
        CurrentMenu = null;
        menuCycle.Clear();
        openPopups.Clear();
    }

    /// <summary>
    /// Registers the element. Opens it if default.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void RegisterElement(MenuWindow menu)
    {
        menus[menu.name] = menu;

        // Default windows open without animation as soon as they are registered.
        if (menu.isDefault)
        {
            OpenMenu(menu, false);
        }

        OnMenuRegistered(menu);
    }

    /// <summary>
    /// Removes the element from the inventory.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void RemoveElement(MenuWindow menu)
    {
        MenuWindow registered;
        // Removes the entry only if it still points to this instance, so a newer window registered
        // under the same name stays.
        if (menus.TryGetValue(menu.name, out registered) && ReferenceEquals(registered, menu))
        {
            menus.Remove(menu.name);
        }
        menuCycle.Remove(menu);
        openPopups.Remove(menu);
        OnMenuUnRegistered(menu);
    }

    /// <summary>
    /// Opens the menu.
    /// </summary>
    /// <param name="name">Name.</param>
    public void OpenMenu(string name)
    {
		OpenMenu(name, true);
    }

	/// <summary>
	/// Opens the menu.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="animate">If set to <c>true</c> animate.</param>
	public void OpenMenu(string name, bool animate)
	{
        UnityEngine.Debug.Log("OpenMenu:" + name);
		MenuWindow menu;
        if (menus.TryGetValue(name, out menu) && menu != null)
        {
            OpenMenu(menu, animate);
        }
    }

    /// <summary>
    /// Opens the menu.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OpenMenu(MenuWindow menu)
    {
        if (menu != null)
        {
            // Goes through the name lookup, so the window registered under that name is the one
            // opened.
            OpenMenu(menu.name, true);
        }
    }


    /// <summary>
    /// Opens the menu.
    /// </summary>
    /// <param name="menu">Menu.</param>
    /// <param name="animate">If set to <c>true</c> animate.</param>
    public void OpenMenu(MenuWindow menu, bool animate)
    {
        // Windows already Opening or Open are skipped; reopening would otherwise re-run the open
        // and reorder the stacks.
        if (menu != null && menu.CurrentMenuState != MenuWindow.MenuState.Opening && menu.CurrentMenuState != MenuWindow.MenuState.Open)
        {
            if (menu.windowType == MenuWindowType.Content)
            {
                // The outgoing window's move edge is flipped before it closes, so it leaves toward
                // the side it did not enter from.
                DisableCurrent(animate);
                CurrentMenu = menu;
            }
            else if (menu.windowType == MenuWindowType.PopupWindow)
            {
                CurrentPopupMenu = menu;
            }

            if (animate)
            {
                menu.Open();
            }
            else
            {
                menu.OpenImmediate();
            }

            if (menu.windowType == MenuWindowType.Content)
            {
                if (!menuCycle.Contains(menu))
                {
                    menuCycle.Add(menu);
                }
                else
                {
                    // Remove-then-add moves an existing entry to the end, so each window appears
                    // at most once and the end is always the newest.
                    menuCycle.Remove(menu);
                    menuCycle.Add(menu);
                }
            }
            else if (menu.windowType == MenuWindowType.PopupWindow)
            {
                if (!openPopups.Contains(menu))
                {
                    openPopups.Add(menu);
                }
                else
                {
                    openPopups.Remove(menu);
                    openPopups.Add(menu);
                }
            }
        }
    }

    /// <summary>
    /// Closes the menu.
    /// </summary>
    /// <param name="name">Name.</param>
    public void CloseMenu(string name)
    {
		CloseMenu(name, true);
    }

	/// <summary>
	/// Closes the menu.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="animate">If set to <c>true</c> animate.</param>
	public void CloseMenu(string name, bool animate)
	{
        MenuWindow menu;
        if (menus.TryGetValue(name, out menu) && menu != null)
        {
            // The current content window closes through GoBack, which also pops it from menuCycle
            // and reopens the previous window.
            if (menu == CurrentMenu)
            {
                GoBack(animate);
            }
            else
            {
                CloseMenu(menu, animate);
            }
        }
    }

    /// <summary>
    /// Closes the menu.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void CloseMenu(MenuWindow menu)
    {
		CloseMenu(menu, true);
    }

	/// <summary>
	/// Closes the menu.
	/// </summary>
	/// <param name="menu">Menu.</param>
	/// <param name="animate">If set to <c>true</c> animate.</param>
	public void CloseMenu(MenuWindow menu, bool animate)
	{
        UnityEngine.Debug.Log("CloseMenu:" + menu.name);
		if (menu.windowType == MenuWindowType.PopupWindow)
		{
			openPopups.Remove(menu);
			// The previous popup on the stack becomes current; for example, closing C from [A, B,
			// C] makes B current.
			if (openPopups.Count == 0)
			{
				CurrentPopupMenu = null;
			}
			else
			{
				CurrentPopupMenu = openPopups[openPopups.Count - 1];
			}
		}
		if (animate)
		{
			menu.Close();
		}
		else
		{
			menu.CloseImmediate();
		}
	}

    private void DisableCurrent()
	{
		DisableCurrent(true);
	}

    /// <summary>
    /// Closes the current content window; it is not removed from menuCycle here, and OpenMenu then
    /// moves the new window to the end.
    /// </summary>
    private void DisableCurrent(bool animate)
    {
        if (CurrentMenu != null)
        {
            ReverseAnimationEdge(CurrentMenu.gameObjectAnimation);
            CloseMenu(CurrentMenu, animate);
            CurrentMenu = null;
        }
    }

    /// <summary>
    /// Gets the menu.
    /// </summary>
    /// <returns>The menu.</returns>
    /// <param name="name">Name.</param>
    public MenuWindow GetMenu(string name)
    {
        MenuWindow menu;
        menus.TryGetValue(name, out menu);

        return menu;
    }

	/// <summary>
	/// Goes to the previous state.
	/// </summary>
	public void GoBack()
	{
		GoBack(true);
	}

	/// <summary>
	/// Goes to the previous state.
	/// </summary>
	/// <param name="animate">If set to <c>true</c> animate.</param>
	public void GoBack(bool animate)
	{
		if (menuCycle.Count > 1)
		{
			// Example: with [A, B, C] and C current, C closes, B opens and becomes current, and
			// the stack becomes [A, B].
			MenuWindow prevMenu = menuCycle[menuCycle.Count - 2];

			menuCycle.Remove(CurrentMenu);
			
			if (animate)
			{
				CurrentMenu.Close();
				prevMenu.Open();
			}
			else
			{
				CurrentMenu.CloseImmediate();
				prevMenu.OpenImmediate();
			}

			CurrentMenu = prevMenu;
			// B's move edge is flipped so that it comes back in from the other side.
			ReverseAnimationEdge(prevMenu.gameObjectAnimation);
		}
		else if (CurrentMenu != null)
		{
            // With only one window in the history there is nothing to go back to, so the current
            // window is just closed and cleared.
            menuCycle.Remove(CurrentMenu);
            CloseMenu(CurrentMenu, animate);
			CurrentMenu = null;
		}
	}

    public void CloseLastPopup()
    {
        if (CurrentPopupMenu != null)
        {
            CloseMenu(CurrentPopupMenu);
        }
    }

    public void ReverseAnimationEdge(GameObjectAnimation gameObjectAnimation)
    {
        if (gameObjectAnimation != null)
        {
            var moveData = gameObjectAnimation.GetDataOfType(AnimationData.AnimationType.Move);

            if (moveData != null && moveData.positionFromType == AnimationData.PositionType.ScreenEdgeOutside)
            {
                // This changes the shared animation data in place, so each call swaps the edge
                // again.
                moveData.positionFromEdge = PlacementManager.Instance.GetOppositeEdge(moveData.positionFromEdge);
            }
        }
    }

    public event Action<MenuWindow> MenuOpen;
    public void OnMenuOpen(MenuWindow menu)
    {
        if (MenuOpen != null)
        {
            MenuOpen(menu);
        }
    }

    public event Action<MenuWindow> MenuClose;
    public void OnMenuClose(MenuWindow menu)
    {
        if (MenuClose != null)
        {
            MenuClose(menu);
        }
    }

    public event Action<MenuWindow> MenuOpened;
    public void OnMenuOpened(MenuWindow menu)
    {
        if (menu.windowType == MenuWindowType.PopupWindow)
        {
            // A popup that finishes opening becomes the current popup, even if another popup was
            // set as current after this one started opening.
            CurrentPopupMenu = menu;
        }

        if (MenuOpened != null)
        {
            MenuOpened(menu);
        }
    }

    public event Action<MenuWindow> MenuClosed;
    public void OnMenuClosed(MenuWindow menu)
    {
        if (MenuClosed != null)
        {
            MenuClosed(menu);
        }
    }

    public event Action<MenuWindow> MenuRegistered;
    public void OnMenuRegistered(MenuWindow menu)
    {
        if (MenuRegistered != null)
        {
            MenuRegistered(menu);
        }
    }

    public event Action<MenuWindow> MenuUnRegistered;
    public void OnMenuUnRegistered(MenuWindow menu)
    {
        if (MenuUnRegistered != null)
        {
            MenuUnRegistered(menu);
        }
    }
}
