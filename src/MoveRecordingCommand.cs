/*
 * Moves the rewind position while a button is held, in one of two modes picked by
 * PlayWithDisableGUI. Without that flag, ChangeValue scrubs ElapsedTime by moveSpeed times
 * direction per real second until the button is released. With it, IncreaseValue plays forward by
 * 0.02 per frame until the window end or until the audio pause flag is set, with one camera
 * disabled and the car camera's far clip at 400 meanwhile. Both modes go through
 * GameStateRecorder.SetTime, so they only move time while the recorder is Rewinding, and both keep
 * dragSlider at the matching 0 to 1 fraction.
 */
using System.Collections;
using System.Collections.Generic;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using UnityEngine;

public class MoveRecordingCommand : MonoBehaviour
{
    public Direction direction;
    public DragSlider dragSlider;
    public float moveSpeed;
    public bool StateWithFirstUsing;
    private bool running;
    private float lastTime;
    public Button button;
    public Poping buttonToPop;
    public bool PlayWithDisableGUI;
    float CameraFarClipTMP;
    private bool CanPoping = true;
    
   
    void Awake()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        button.ButtonDown += HandleButtonDown;
        button.ButtonUp += HandleButtonUp;
        button.ButtonCancel += HandleButtonUp;
        GameManager.Instance.GameRestart += handleGameRestarted;
        
        // In playback mode the button is hidden when offline. Otherwise the remote CAN_DISABLE_GUI
        // flag decides whether it stays active.
        if (PlayWithDisableGUI && ApplicationInitialization.IsInitialized)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
                HandlePluginManagerIsReady();
            else
                gameObject.SetActive(false);
        }
    }

    private void HandlePluginManagerIsReady()
    {
        gameObject.SetActive( PluginManagerUtil.GetRemoteParamBool("CAN_DISABLE_GUI", false));
    }

    void OnDestroy()
    {
        if (button != null)
        {
            button.ButtonDown -= HandleButtonDown;
            button.ButtonUp -= HandleButtonUp;
            button.ButtonCancel -= HandleButtonUp;
        }
        if (GameManager.Instance != null)
            GameManager.Instance.GameRestart -= handleGameRestarted;
    }

    void handleGameRestarted()
    {
        StopCoroutine("IncreaseValue");
    }

    void HandleButtonUp(Button obj)
    {
        // Releasing the button only ends scrubbing. Playback keeps running until its own loop
        // stops.
        if (!PlayWithDisableGUI)
        {
            running = false;
            StopCoroutine("ChangeValue");
        }
       
    }

    void HandleButtonDown(Button obj)
    {
        if (!PlayWithDisableGUI)
        {
            running = true;
            // Scrubbing stops the popping effect on the linked button.
            if (buttonToPop != null)
            {
                buttonToPop.SetBool(false);
            }
            StartCoroutine("ChangeValue");
        }
        else
        {
            running = true;
            if (AudioManager.Instance != null)
            {    
                // Clearing the audio pause flag is what keeps IncreaseValue's loop going, and
                // setting it again from elsewhere ends playback.
                AudioManager.Instance.Pause = false;
            }
            StartCoroutine("IncreaseValue");
        }

    }

    IEnumerator ChangeValue()
    {
        // Reset at the start so the first step covers only the time since the press, not since the
        // last run.
        lastTime = Time.realtimeSinceStartup;
        int dir = (int)direction;
        while (running)
        {
            // Moves by speed times real time since the last step, with dir the enum value used as
            // sign. Example: moveSpeed 2, dir -1, 0.5 s held gives -1 second.
            GameStateRecorder.Instance.SetTime(GameManager.Instance.ElapsedTime + moveSpeed * dir * (Time.realtimeSinceStartup - lastTime));
            lastTime = Time.realtimeSinceStartup;
            if (dragSlider != null)
            {
                float startTime = GameStateRecorder.Instance.recordingStartTime;
                // Named endTime but holds the window length. Example: a window of 20 to 50 gives
                // 30, and ElapsedTime 35 puts the slider at 15 / 30 = 0.5. The check skips a
                // zero-length window.
                float endTime = GameStateRecorder.Instance.recordingEndTime - GameStateRecorder.Instance.recordingStartTime;
                if (endTime > 0)
                {
                    float currentValue = GameManager.Instance.ElapsedTime - startTime; 
                    dragSlider.SetValueWithoutEvent(currentValue / endTime);
                }
            }
            
            yield return null;
        }
        lastTime = Time.realtimeSinceStartup;
    }
    IEnumerator IncreaseValue()
    {
        lastTime = Time.realtimeSinceStartup;
        int dir = (int)direction;
        DragObserver.Instance.Cam.enabled = false;
        // The current far clip is saved so the block after the loop can restore it.
        CameraFarClipTMP = CameraSettingsManager.Instance.CarCamera.camera.farClipPlane;
        CameraSettingsManager.Instance.CarCamera.camera.farClipPlane = 400;
        while (running)
        {
            if (AudioManager.Instance.Pause == false)
            {
                GameStateRecorder.Instance.SetTime(GameManager.Instance.ElapsedTime + 0.02f);
                if (dragSlider != null)
                {
                    float startTime = GameStateRecorder.Instance.recordingStartTime;
                    float endTime = GameStateRecorder.Instance.recordingEndTime - GameStateRecorder.Instance.recordingStartTime;
                    if (endTime > 0)
                    {
                        float currentValue = GameManager.Instance.ElapsedTime - startTime;
                        dragSlider.SetValueWithoutEvent(currentValue / endTime);
                        // Reaching the window end stops playback, since SetTime clamps there and
                        // time can go no further.
                        if (currentValue >= endTime)
                            running = false;
                    }
                }
            }
            else
            {
                // Leaving here still runs the camera, audio and clip restoration below.
                running = false;
                break;
            }
            
            yield return null;
        }
        CameraSettingsManager.Instance.CarCamera.camera.farClipPlane = CameraFarClipTMP;
        if (AudioManager.Instance != null)
        {
            // Playback ends with audio paused again.
            AudioManager.Instance.Pause = true;
        }
        DragObserver.Instance.Cam.enabled = true;
        lastTime = Time.realtimeSinceStartup;
    }
}
