using PluginAgents;

/// <summary>
/// Allows an action once in every interval calls. The count is kept in the remote prefs under the
/// counter's name; the interval comes from the remote parameter, else the default.
/// </summary>
public class IntervalAction
{
    private PrefNamesInt counterName;
    private RemoteParamName intervalParam;
    private int defaultInterval;

    public IntervalAction(PrefNamesInt counterName, RemoteParamName intervalParam, int defaultInterval)
    {
        this.counterName = counterName;
        this.intervalParam = intervalParam;
        this.defaultInterval = defaultInterval;
    }

    /// <summary>
    /// Counts this call; true, with the count reset, when the count reaches the interval.
    /// </summary>
    public bool CanDoAction()
    {
        int count = RemotePrefsAgent.GetInt(counterName.ToString()) + 1;

        if (count >= PluginManagerUtil.GetRemoteParameterInt(intervalParam, defaultInterval))
        {
            RemotePrefsAgent.SetInt(counterName.ToString(), 0);
            return true;
        }

        RemotePrefsAgent.SetInt(counterName.ToString(), count);
        return false;
    }
}
