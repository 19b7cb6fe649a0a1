using UnityEngine;

/// <summary>
/// Close the specified menu when this game object started.
/// </summary>
public class CloseMenuAtStart : MonoBehaviour
{
    public string menuName;

    private void Start()
    {
        // If this is the current content menu, the manager goes back to the previous one instead.
        MenuManager.Instance.CloseMenu(menuName);
    }

}
