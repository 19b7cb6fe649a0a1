/*
 * Keeps a rolling recording of registered objects and lets the player rewind through it. While
 * State is Recording and the game has started, LateUpdate asks every registered
 * IObjectStateRecorder to store a frame at the current ElapsedTime. StartRewind pauses the level
 * and fixes a window from recordingStartTime to recordingEndTime. SetTime then moves ElapsedTime
 * and every recorder within that window, and StopRewind unpauses and resumes recording.
 * GameManager level, restart and finish events drive starting and stopping, and every State
 * assignment raises StateChanged, which UI components listen to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using UnityEngine;

public class GameStateRecorder : MonoBehaviour
{
    /// <summary>
    /// ForcingRewind covers the animated jump back to an end limit. SetTime only acts in Rewinding,
    /// so scrubbing input is ignored in every other state.
    /// </summary>
    public enum RecorderState
    {
        Idle,
        Recording,
        Rewinding,
        ForcingRewind,
    }
    
    public enum StopRewindMethod
    {
        Regular,
        BulletTime
    }
    
    /// <summary>
    /// InitParameters copies one of these two into bufferLengthSeconds by device class. Awake can
    /// then replace that result with 30 or 120.
    /// </summary>
    public float bufferLengthSecondsHighPerformance = 30;
    public float bufferLengthSecondsLowPerformance = 10;
    public float forcedTimeRewind = 0.2f;
    float forceRewindAnimationDuration = 0.5f;
    
    /// <summary>
    /// ResetRecorderState sets this to -1 to mean no window yet, and StartRewind then computes it
    /// from the buffer length.
    /// </summary>
    [HideInInspector]
    public float recordingStartTime;
    [HideInInspector]
    public float recordingEndTime;
    
    /// <summary>
    /// Handed to each recorder only once, in RegisterRecorder, so a later change reaches only
    /// recorders registered afterwards.
    /// </summary>
    private float bufferLengthSeconds = 30;

    List<IObjectStateRecorder> objectStateRecorders = new List<IObjectStateRecorder>();
    
    RecorderState recorderState;
    bool rewindOnDemandActive;
    /// <summary>
    /// A value of -1 means no limit. StartRewind applies it at most once and then clears it.
    /// </summary>
    float rewindTimeEndLimit;

    private static GameStateRecorder instance;

    public RecorderState State 
    { 
        get { return recorderState; }
        // Raises StateChanged on every assignment, including one that repeats the current state.
        private set { recorderState = value; OnStateChanged(recorderState); } 
    }

    public bool RewindOnDemandActive
    {
        get { return rewindOnDemandActive; }
        // Only a real change of value raises the event.
        set { if (value != rewindOnDemandActive) { rewindOnDemandActive = value; OnRewindOnDemandStateChanged(value); } }
    }

    public bool HasRecording
    {
        get { return objectStateRecorders.Count > 0; }
    }

    public bool RecordingEnabled
    {
        get { return CheckRecordingActive(); }
    }

    public static GameStateRecorder Instance
    {
        get
        {
            // Lazy lookup for callers that run before Awake. InitParameters runs here because
            // Awake skips it once instance is already set.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameStateRecorder)) as GameStateRecorder;
                
                if (instance != null)
                {
                    instance.InitParameters();
                }
            }
            
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            InitParameters();
            instance = this;
        }

        // Subscribes even when another instance already exists. OnDestroy removes the same three
        // handlers.
        GameManager.Instance.LevelLoaded += HandleLevelLoaded;
        GameManager.Instance.GameRestart += HandleGameRestart;
        GameManager.Instance.GameFinished += HandleGameFinished;
        // Once initialization has finished, the buffer is replaced regardless of device class: 30
        // seconds when offline, otherwise 30 or 120 from the remote flag.
        if (ApplicationInitialization.IsInitialized)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                bufferLengthSecondsHighPerformance = 30;
                bufferLengthSeconds = 30;
            }
            else
                HandlePluginManagerIsReady();
        }
        // Starts disabled so LateUpdate does nothing until RegisterRecorder adds the first
        // recorder.
        enabled = false;
    }

    private void HandlePluginManagerIsReady()
    {
        if (PluginManagerUtil.GetRemoteParamBool("CAN_DISABLE_GUI", false))
        {
            bufferLengthSecondsHighPerformance = 120;
            bufferLengthSeconds = 120;
        }
        else
        {
            bufferLengthSecondsHighPerformance = 30;
            bufferLengthSeconds = 30;
        }
    }

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            GameManager.Instance.GameRestart -= HandleGameRestart;
            GameManager.Instance.GameFinished -= HandleGameFinished;
        }
    }

    void HandleGameFinished()
    {
        // Stopping coroutines first ends a running forced-rewind animation, which would otherwise
        // set State to Rewinding after this Idle.
        StopAllCoroutines();
        StopRecording();
    }

    void HandleGameRestart()
    {
        StopAllCoroutines();
        StopRecording();
    }

    void HandleLevelLoaded()
    {
        // Clearing the window, end limit and recorder data before recording keeps frames of the
        // previous level out of the new one.
        ResetRecorderState();
        StartRecording();
    }

    private void ResetRecorderState()
    {
        recordingStartTime = -1;
        recordingEndTime = 0;
        ResetTimeEndLimit();
        ResetRecorders();
    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update of the frame, so each stored frame includes that
        // frame's Update changes.
        if (GameManager.Instance.IsGameStarted && recorderState == RecorderState.Recording)
        {
            RecordAllObjects();
        }
    }

    void InitParameters()
    {
        if (RunInLowPerformanceMode())
        {
            bufferLengthSeconds = bufferLengthSecondsLowPerformance;
        }
        else
        {
           bufferLengthSeconds = bufferLengthSecondsHighPerformance;
        }
    }

    public void SetTime(float time)
    {
        if (recorderState == RecorderState.Rewinding)
        {
            // Example: with a window of 20 to 50, a request of 55 sets ElapsedTime to 50 and a
            // request of 10 sets it to 20.
            GameManager.Instance.ElapsedTime = Mathf.Clamp(time, recordingStartTime, recordingEndTime);
            for (int i = 0; i < objectStateRecorders.Count; i++)
            {
                objectStateRecorders[i].SetFrame(GameManager.Instance.ElapsedTime);
            }
            
            OnTimeSet(GameManager.Instance.ElapsedTime);
        }
    }

    /// <summary>
    /// Does the same frame update as SetTime but without the clamp, the state check or the TimeSet
    /// event. This lets the forced animation move time while State is ForcingRewind.
    /// </summary>
    private void SetTimeInternal(float time)
    {
        GameManager.Instance.ElapsedTime = time;
        for (int i = 0; i < objectStateRecorders.Count; i++)
        {
            objectStateRecorders[i].SetFrame(GameManager.Instance.ElapsedTime);
        }
    }

    public void SetTimeEndLimit(float rewindTimeEndLimit)
    {
        this.rewindTimeEndLimit = rewindTimeEndLimit;
    }

    private void ResetTimeEndLimit()
    {
        rewindTimeEndLimit = -1;
    }

    private void ResetRecorders()
    {
        for (int i = 0; i < objectStateRecorders.Count; i++)
        {
            objectStateRecorders[i].Reset();
        }
    }

    public void StartRecording()
    {
        State = RecorderState.Recording;
    }

    public void StopRecording()
    {
        RewindOnDemandActive = false;
        State = RecorderState.Idle;
    }

    public void StartRewind()
    {
        RewindOnDemandActive = false;
        GameManager.Instance.PauseLevel(true);
        // Keeps the old start while it still lies within one buffer length of now. Example with a
        // 30 s buffer: start -1 at ElapsedTime 12 gives max(0, -18) = 0, start 0 at 25 stays 0,
        // and start 0 at 50 becomes 20.
        if (recordingStartTime < 0 || GameManager.Instance.ElapsedTime >= recordingStartTime + bufferLengthSeconds)
        {
            recordingStartTime = Mathf.Max(0, GameManager.Instance.ElapsedTime - bufferLengthSeconds);
        }
        recordingEndTime = GameManager.Instance.ElapsedTime;
        for (int i = 0; i < objectStateRecorders.Count; i++)
        {
            objectStateRecorders[i].StartRewind(recordingEndTime);
        }
        
        // The limit must fall strictly inside the window. Example: a window of 20 to 50 with limit
        // 45 shrinks the end to 45 and animates time back from 50 to 45.
        if (rewindTimeEndLimit > recordingStartTime && rewindTimeEndLimit < recordingEndTime)
        {
            float originalRecordingEndTime = recordingEndTime;
            recordingEndTime = rewindTimeEndLimit;
            ResetTimeEndLimit();
            
            // forcedTimeRewind is only compared with zero here. The animation length comes from
            // forceRewindAnimationDuration.
            if (forcedTimeRewind > 0f)
            {
                State = RecorderState.ForcingRewind;
                StartCoroutine(AnimateForcedTimeRewind(originalRecordingEndTime, recordingEndTime));
            }
            else
            {
                // State must be Rewinding before SetTime, which ignores calls in any other state.
                State = RecorderState.Rewinding;
                SetTime(recordingEndTime);
            }
        }
        else
        {
            State = RecorderState.Rewinding;
        }  
    }

    public void StopRewind(StopRewindMethod stopRewindMethod)
    {
        // Each recorder is told the scrubbed ElapsedTime at which the rewind ended.
        // recordingStartTime is not reset, so the next StartRewind reuses it while it is still
        // within the buffer.
        for (int i = 0; i < objectStateRecorders.Count; i++)
        {
            objectStateRecorders[i].StopRewind(GameManager.Instance.ElapsedTime);
        }
        
        switch (stopRewindMethod)
        {
            case StopRewindMethod.Regular:
                GameManager.Instance.PauseLevel(false);
                break;
            case StopRewindMethod.BulletTime:
                GameManager.Instance.UnpauseBulletTime();
                break;
        }
        
        // Recording resumes from the chosen time, so LateUpdate stores new frames from there on.
        StartRecording();
    }

    IEnumerator AnimateForcedTimeRewind(float recordingTimeFrom, float recordingTimeTo)
    {
        // elapsedTime / forceRewindAnimationDuration runs from 0 toward 1. With 0.5 s and a jump
        // from 50 to 45, time is at 47.5 after 0.25 s.
        float realTimeAtStart = Time.realtimeSinceStartup;
        float elapsedTime = 0;
        // Uses real time because the level is paused during rewind. The last lerp step may stop
        // short of the target, so SetTime below, once the state is Rewinding, lands exactly on it.
        while (elapsedTime < forceRewindAnimationDuration)
        {
            SetTimeInternal(Mathf.Lerp(recordingTimeFrom, recordingTimeTo, elapsedTime / forceRewindAnimationDuration));
            elapsedTime = Time.realtimeSinceStartup - realTimeAtStart;
            yield return null;
        }
        State = RecorderState.Rewinding;
        
        SetTime(recordingTimeTo);
    }

    public bool RunInLowPerformanceMode()
    {
        return Performance.DevicePerformance.Instance.ClassSlowerEqual(Performance.DevicePerformanceClass.Medium_Slow);
    }

    private bool CheckRecordingActive()
    {
       return PluginManagerUtil.GetRemoteParamBool(RemoteParamName.ENABLE_TIME_REWIND, true);
    }

    void RecordAllObjects()
    {
        for (int i = 0; i < objectStateRecorders.Count; i++)
        {
            objectStateRecorders[i].RecordFrame(GameManager.Instance.ElapsedTime);
        }
    }

    public void RegisterRecorder(IObjectStateRecorder recorder)
    {
        // InitObject runs before the recorder joins the list, so it gets the buffer length before
        // its first RecordFrame.
        recorder.InitObject(bufferLengthSeconds);
        objectStateRecorders.Add(recorder);
        if (enabled == false)
        {
            enabled = true;
        }
    }
    
    public void DeregisterRecorder(IObjectStateRecorder recorder)
    {
        // Removing a recorder that is not in the list changes nothing. The last removal disables
        // the component and with it LateUpdate.
        objectStateRecorders.Remove(recorder);
        if (enabled && objectStateRecorders.Count == 0)
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Raised from the State setter. The menu and sprite components subscribe to it.
    /// </summary>
    public event Action<RecorderState> StateChanged;

    private void OnStateChanged(RecorderState recorderState)
    {
        if (StateChanged != null) StateChanged(recorderState);
    }
    
    public event Action<bool> RewindOnDemandStateChanged;

    private void OnRewindOnDemandStateChanged(bool state)
    {
        if (RewindOnDemandStateChanged != null) RewindOnDemandStateChanged(state);
    }

    /// <summary>
    /// Raised only by SetTime, with the clamped time.
    /// </summary>
    public event Action<float> TimeSet;

    private void OnTimeSet(float time)
    {
        if (TimeSet != null) TimeSet(time);
    }
}
