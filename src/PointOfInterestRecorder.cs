/*
 * Records a point of interest's visited flag as timed changes for GameStateRecorder and restores
 * it when a time is replayed. Registration waits until the recorder singleton exists, polling once
 * per frame.
 */
using System.Collections;

using UnityEngine;



// this component records the visited state of PointOfInterest

public class PointOfInterestRecorder : MonoBehaviour, IObjectStateRecorder
{
    PointOfInterestState pointState;
    public IObjectState ObjectState { get { return pointState; } }

    PointOfInterest point;

    bool isVisited;

    public float BufferLengthSeconds { get; private set; }



    void Awake()
    {
        if (GameStateRecorder.Instance != null)
        {
            Init();
        }
        else
        {
            StartCoroutine("WaitForGameStateRecorder");
        }
    }

    IEnumerator WaitForGameStateRecorder()
    {
        while (GameStateRecorder.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        Init();
    }

    void Init()
    {
        point = GetComponent<PointOfInterest>();
        GameStateRecorder.Instance.RegisterRecorder(this);
    }


    public void InitObject(float bufferLengthSeconds)
    {
        BufferLengthSeconds = bufferLengthSeconds;

        pointState = new PointOfInterestState();
        pointState.wasPointVisited = new ValueChangeTracker<bool>(point.IsVisited);

        isVisited = point.IsVisited;
    }

    /// <summary>
    /// Adds an entry only when the flag differs from the cached value, so the tracker holds
    /// transitions rather than every frame.
    /// </summary>
    public void RecordFrame(float time)
    {
        if (isVisited != point.IsVisited)
        {
            pointState.wasPointVisited.AddChange(time, point.IsVisited);
            isVisited = point.IsVisited;
        }
    }

    public void Reset()
    {
        isVisited = false;

        if (pointState != null)
        {
            pointState.wasPointVisited.RemoveToTime(0.0f);
        }
    }

    public void SetFrame(float time)
    {
        // Goes through the IsVisited setter, so the manager recounts and the time bonus is applied
        // or reverted. The cache is synced so that the next RecordFrame adds nothing.
        point.IsVisited = pointState.wasPointVisited.GetValue(time);
        isVisited = point.IsVisited;
    }

    /// <summary>
    /// Captures any change made since the last recorded frame at the rewind boundary.
    /// </summary>
    public void StartRewind(float time)
    {
        RecordFrame(time);
    }

    public void StopRewind(float time)
    {
        RecordFrame(time);
    }
}
