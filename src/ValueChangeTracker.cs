using System.Collections.Generic;

/// <summary>
/// A value over time, kept as the times at which it changed. Changes come in time order; a change
/// earlier than the last one first drops the changes after it.
/// </summary>
[System.Serializable]
public class ValueChangeTracker<T>
{
    private T initialValue;
    private List<float> times = new List<float>();
    private List<T> values = new List<T>();

    public ValueChangeTracker()
    {
    }

    public ValueChangeTracker(T initialValue)
    {
        this.initialValue = initialValue;
    }

    public void AddChange(float time, T value)
    {
        RemoveToTime(time);
        times.Add(time);
        values.Add(value);
    }

    /// <summary>
    /// The value of the last change at or before time; the initial value before any change.
    /// </summary>
    public T GetValue(float time)
    {
        for (int i = times.Count - 1; i >= 0; i--)
        {
            if (times[i] <= time)
            {
                return values[i];
            }
        }
        return initialValue;
    }

    /// <summary>
    /// Drops the changes made after time, so the recording ends there.
    /// </summary>
    public void RemoveToTime(float time)
    {
        int count = times.Count;
        while (count > 0 && times[count - 1] > time)
        {
            count--;
        }
        times.RemoveRange(count, times.Count - count);
        values.RemoveRange(count, values.Count - count);
    }

    /// <summary>
    /// Forgets the changes made before time; the last of them becomes the initial value.
    /// </summary>
    public void RemoveBeforeTime(float time)
    {
        int count = 0;
        while (count < times.Count && times[count] < time)
        {
            count++;
        }
        if (count == 0)
        {
            return;
        }
        initialValue = values[count - 1];
        times.RemoveRange(0, count);
        values.RemoveRange(0, count);
    }
}
