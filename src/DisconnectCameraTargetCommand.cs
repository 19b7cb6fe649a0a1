/*
 * A toggle button detaches the car camera by moving its target onto a temporary transform placed
 * at the target's current pose, then reattaches by restoring the saved target. The button works
 * only when the app is initialized and online, and shows only if the remote CAN_DISABLE_GUI flag
 * is true; offline it hides itself. CameraSettingsManager.isInLockedState mirrors the detached
 * state. Starting a recording reattaches the camera, and a game restart resets the toggle state.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Cameras;

public class DisconnectCameraTargetCommand : MonoBehaviour
{

    public Button button;
    private bool isConnected = true;

    private float lastTime;
    private Vector3 tmpPosition;
    private Transform tmpTransform;
    private Transform lastTarget;

    void Awake()
    {
        // If the app isn't initialized yet, Init never runs, so no handlers are wired and
        // tmpTransform stays null.
        if (ApplicationInitialization.IsInitialized)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // The object may be hidden here, but Init below still runs and subscribes the
                // handlers.
                HandlePluginManagerIsReady();
                Init();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void Init()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameRestart += HandleGameRestarted;
        }

        if (button == null)
            button = GetComponent<Button>();

        button.ButtonUp += HandleButtonUp;

        GameStateRecorder.Instance.StateChanged += OnStateChange;

        // A standalone scene object, not parented to the car, so the camera stays put while it is
        // the target.
        this.tmpTransform = new GameObject("TMPDisconnectTarget").transform;
        
    }

    private void HandleGameRestarted()
    {
        // Only the flags and button state are reset; CarCamera.target is left as it is.
        isConnected = true;
        CameraSettingsManager.Instance.isInLockedState = false;
        button.buttonState = Button.ButtonState.Up;
    }

    void OnStateChange(GameStateRecorder.RecorderState state)
    {
        if (state == GameStateRecorder.RecorderState.Recording)
        {
            if (CameraSettingsManager.Instance.CarCamera.target == tmpTransform)
            {
                CameraSettingsManager.Instance.CarCamera.target = this.lastTarget;
                isConnected = true;
                button.buttonState = Button.ButtonState.Up;
            }
        }
    }
    
    private void HandlePluginManagerIsReady()
    {
        gameObject.SetActive(PluginManagerUtil.GetRemoteParamBool("CAN_DISABLE_GUI", false));
    }

    private void HandleButtonUp(Button obj)
    {
        isConnected = !isConnected;
        CameraSettingsManager.Instance.isInLockedState = !isConnected;
        // The target is saved only when it isn't already tmpTransform, so lastTarget keeps the
        // real target across toggles.
        if (CameraSettingsManager.Instance.CarCamera.target != this.tmpTransform)
        {
            this.lastTarget = CameraSettingsManager.Instance.CarCamera.target;
        }
        DisablePosition();
    }


    void DisablePosition()
    {
        // The pose is copied on every toggle; when reconnecting, the copy has no effect because
        // the target switches back to lastTarget.
        this.tmpTransform.position = CameraSettingsManager.Instance.CarCamera.target.position;
        this.tmpTransform.rotation = CameraSettingsManager.Instance.CarCamera.target.rotation;
        if (!this.isConnected)
        {
            CameraSettingsManager.Instance.CarCamera.target = this.tmpTransform;
        }
        else
        {
            CameraSettingsManager.Instance.CarCamera.target = this.lastTarget;
        }
    }

}
