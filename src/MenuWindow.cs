using UnityEngine;

/// <summary>
/// A menu registered with MenuManager under its object name. It opens and closes with its
/// GameObjectAnimation, played forward to open and reversed to close; a closed menu stays active
/// on the animation's first frame (off screen).
/// </summary>
public class MenuWindow : MenuElement
{
    public enum MenuState
    {
        Open,
        Opening,
        Closed,
        Closing
    }

    public MenuWindowType windowType;
    public bool isDefault;
    /// <summary>
    /// While this menu animates, MenuManager.IsAnimating is true.
    /// </summary>
    public bool isLockingMenu;

    public MenuState CurrentMenuState { get; private set; }

    public bool IsAnimating
    {
        get
        {
            return CurrentMenuState == MenuState.Opening || CurrentMenuState == MenuState.Closing;
        }
    }

    /// <summary>
    /// Registers at once; a default menu is opened by the registration.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        CurrentMenuState = MenuState.Closed;

        if (gameObjectAnimation != null)
        {
            gameObjectAnimation.AnimationFinished += HandleAnimationFinished;
        }

        MenuManager.Instance.RegisterElement(this);
    }

    private void OnDestroy()
    {
        MenuManager.Instance.RemoveElement(this);
    }

    public void Open()
    {
        CurrentMenuState = MenuState.Opening;
        MenuManager.Instance.OnMenuOpen(this);

        if (IsAnimationPlayable && gameObjectAnimation.gameObject.activeInHierarchy)
        {
            gameObjectAnimation.Stop();
            gameObjectAnimation.Play();
        }
        else
        {
            OnOpened();
        }
    }

    public void OpenImmediate()
    {
        CurrentMenuState = MenuState.Opening;
        MenuManager.Instance.OnMenuOpen(this);

        if (IsAnimationPlayable)
        {
            gameObjectAnimation.Stop();
            gameObjectAnimation.SetLastFrame();
        }

        OnOpened();
    }

    public void Close()
    {
        CurrentMenuState = MenuState.Closing;
        MenuManager.Instance.OnMenuClose(this);

        if (IsAnimationPlayable && gameObjectAnimation.gameObject.activeInHierarchy)
        {
            gameObjectAnimation.Stop();
            gameObjectAnimation.PlayReverse();
        }
        else
        {
            OnClosed();
        }
    }

    public void CloseImmediate()
    {
        CurrentMenuState = MenuState.Closing;
        MenuManager.Instance.OnMenuClose(this);

        if (IsAnimationPlayable)
        {
            gameObjectAnimation.Stop();
            gameObjectAnimation.Rewind();
        }

        OnClosed();
    }

    private void HandleAnimationFinished(GameObjectAnimation animation)
    {
        if (CurrentMenuState == MenuState.Opening)
        {
            OnOpened();
        }
        else if (CurrentMenuState == MenuState.Closing)
        {
            OnClosed();
        }
    }

    private void OnOpened()
    {
        CurrentMenuState = MenuState.Open;
        MenuManager.Instance.OnMenuOpened(this);
    }

    private void OnClosed()
    {
        CurrentMenuState = MenuState.Closed;
        MenuManager.Instance.OnMenuClosed(this);
    }
}
