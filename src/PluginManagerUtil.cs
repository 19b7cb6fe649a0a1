/*
 * Typed readers for named remote parameters, whose raw string values come from
 * PluginManager.GetRemoteParameter. Each overload taking a RemoteParamName passes the enum's
 * ToString name to the string overload. A missing, empty or unparseable value gives the caller's
 * default, or null for arrays.
 */
using System;
using System.Collections.Generic;

public static class PluginManagerUtil
{
    /// <summary>
    /// Lower-case "true"; the comparison below ignores case anyway.
    /// </summary>
    private static readonly string boolTrueValue = Boolean.TrueString.ToLower();

    public static int[] GetRemoteParamIntArray(RemoteParamName remoteParamName)
    {
        return GetRemoteParamIntArray(remoteParamName.ToString());
    }

    /// <summary>
    /// The raw value is trimmed and split on ';', and parts that do not parse are dropped. For
    /// example, "1; 2;x;;3" yields [1, 2, 3]. It returns null for a missing or empty value, and an
    /// empty array when no part parses.
    /// </summary>
    public static int[] GetRemoteParamIntArray(string remoteParamName)
    {
        string remoteParamRawValue = GetRemoteParameter(remoteParamName);
        if (!string.IsNullOrEmpty(remoteParamRawValue))
        {
            string[] paramParts = remoteParamRawValue.Trim().Split(';');
            List<int> remoteParamsIds = new List<int>(paramParts.Length);

            int number;

            for (int i = 0; i < paramParts.Length; ++i)
            {
                if (!string.IsNullOrEmpty(paramParts[i]) &&
                    int.TryParse(paramParts[i].Trim(), out number))
                {
                    remoteParamsIds.Add(number);
                }
            }

            return remoteParamsIds.ToArray();
        }

        return null;
    }

    public static bool GetRemoteParamBool(RemoteParamName remoteParamName)
    {
        return GetRemoteParamBool(remoteParamName, false);
    }

    public static bool GetRemoteParamBool(RemoteParamName remoteParamName, bool defaultValue)
    {
        return GetRemoteParamBool(remoteParamName.ToString(), defaultValue);
    }

    public static bool GetRemoteParamBool(string remoteParamName, bool defaultValue)
    {
        string value = GetRemoteParameter(remoteParamName);

        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }

        // A value is true only if it equals "true" in any case. Any other non-empty text, such as
        // "1" or "yes", gives false rather than the default.
        return string.Equals(value, boolTrueValue, StringComparison.OrdinalIgnoreCase);
    }

    public static int GetRemoteParameterInt(RemoteParamName remoteParamName, int defaultValue)
    {
        return GetRemoteParameterInt(remoteParamName.ToString(), defaultValue);
    }

    public static int GetRemoteParameterInt(string remoteParameterName, int defaultValue)
    {
        string intValue = GetRemoteParameter(remoteParameterName);

        int result;

        if (!string.IsNullOrEmpty(intValue) && int.TryParse(intValue, out result))
        {
            return result;
        }

        return defaultValue;
    }

    public static float GetRemoteParameterFloat(RemoteParamName remoteParamName, float defaultValue)
    {
        return GetRemoteParameterFloat(remoteParamName.ToString(), defaultValue);
    }

    public static float GetRemoteParameterFloat(string remoteParameterName, float defaultValue)
    {
        string floatValue = GetRemoteParameter(remoteParameterName);

        float result;

        // float.TryParse uses the current culture's number format.
        if (!string.IsNullOrEmpty(floatValue) && float.TryParse(floatValue, out result))
        {
            return result;
        }

        return defaultValue;
    }

    public static string GetRemoteParameter(RemoteParamName remoteParameterName)
    {
        return GetRemoteParameter(remoteParameterName.ToString());
    }

    public static string GetRemoteParameter(string remoteParameterName)
    {
        return PluginManager.GetRemoteParameter(remoteParameterName);
    }

    /// <summary>
    /// Reads no parameter; it always returns a one-element array holding a default-constructed T.
    /// </summary>
    public static T[] GetRemoteStructures<T>() where T : new()
    {
        return new[] { new T() };
    }
}
