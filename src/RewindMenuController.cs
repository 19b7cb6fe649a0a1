/*
 * Opens the menu named menuName when the recorder enters enabledState and closes it on every other
 * state change. No handler is attached when there is no recorder or recording is disabled.
 */
using UnityEngine;

public class RewindMenuController : MonoBehaviour
{
    public GameStateRecorder.RecorderState enabledState = GameStateRecorder.RecorderState.Rewinding;
    
    public string menuName = "TimeRewind";

    void Awake()
    {
        if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
        {
            GameStateRecorder.Instance.StateChanged += HandleStateChanged;
        }
    }

    void OnDestroy()
    {
        if (GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
        }
    }

    void HandleStateChanged(GameStateRecorder.RecorderState recorderState)
    {
        if (recorderState == enabledState)
        {
            MenuManager.Instance.OpenMenu(menuName, false);
        }
        else
        {
            // Closing looks up the menu object by name and passes it to CloseMenu.
            var menu = MenuManager.Instance.GetMenu(menuName);
            MenuManager.Instance.CloseMenu(menu, false);
        }
    }

    void HandleAnimationFinished(GameObjectAnimation gameObjectAnimation)
    {
        MenuManager.Instance.CloseMenu(menuName, false);
    }
}
