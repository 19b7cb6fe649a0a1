/// <summary>
/// Records one object's state for GameStateRecorder and sets it back to a recorded time.
/// </summary>
public interface IObjectStateRecorder
{
    void InitObject(float bufferLengthSeconds);

    void RecordFrame(float time);

    void SetFrame(float time);

    void StartRewind(float time);

    void StopRewind(float time);

    void Reset();
}
