/*
 * Keeps a lazily created singleton list of app IDs that are not installed, filled from the
 * plugin's answer to an installed-apps check. InitIDList subscribes a one-shot handler and sends
 * the query, and the handler rebuilds the list from the IDs the plugin reports as installed. Until
 * that answer arrives, every checked ID counts as not installed, so IsAppInstalled returns false
 * for those IDs and true for any other ID.
 */
using UnityEngine;
using System;
using System.Linq;

public class InstalledAppsBase
{
    private static InstalledAppsBase instance = null;
    private string[] notInstalledIDs = { "APP_ID_1", "APP_ID_2", "APP_ID_3", "APP_ID_4", "APP_ID_5", "APP_ID_6", "APP_ID_7" };

    private string[] idsToCheck = { "APP_ID_1", "APP_ID_2", "APP_ID_3", "APP_ID_4", "APP_ID_5", "APP_ID_6", "APP_ID_7" };

    public string[] NotInstalledIDs
    {
        get
        {
            return notInstalledIDs;
        }
    }

    public static InstalledAppsBase Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InstalledAppsBase();
            }
            return instance;
        }
    }

    public InstalledAppsBase()
    {
    }

    /// <summary>
    /// Asks the plugin once which of the listed apps are installed.
    /// </summary>
    public void InitIDList()
    {
        PluginManager.CheckAppsInstalledEvent += HandleCheckAppsInstalledEvent;
        PluginManager.CheckAppsInstalled(idsToCheck);
    }

    private void HandleCheckAppsInstalledEvent(string[] value)
    {
        try
        {
            string str = "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!received values:\n";

            for (int i = 0; i < value.Length; i++)
            {
                str += value[i] + "\n";
            }

            Debug.Log(str);
            // The size assumes each reported ID is a distinct entry of idsToCheck: with seven IDs
            // checked and two reported, five slots remain, and the loop below fills them in order.
            notInstalledIDs = new string[idsToCheck.Length - value.Length];
            int cnt = 0;
            for (int i = 0; i < idsToCheck.Length; i++)
            {
                if (!value.Contains(idsToCheck[i]))
                {
                    notInstalledIDs[cnt] = idsToCheck[i];
                    cnt++;
                }
            }
            if (notInstalledIDs.Length == 0)
            {
                Debug.Log("NOT INSTALLED EMPTY");
            }

            str = "processed values:\n";

            for (int i = 0; i < notInstalledIDs.Length; i++)
            {
                str += notInstalledIDs[i] + "\n";
            }

            Debug.Log(str);
        }
        catch (Exception ex)
        {
            Debug.Log("[ InstAppBase ] >>> : " + ex.Message);
        }
        finally
        {
            // Unsubscribing here means the handler runs at most once per InitIDList call, even
            // when processing throws.
            PluginManager.CheckAppsInstalledEvent -= HandleCheckAppsInstalledEvent;
        }
    }

    public bool IsAppInstalled(string appID)
    {
        for (int i = 0; i < notInstalledIDs.Length; i++)
        {
            if (notInstalledIDs[i] == appID) return false;
        }
        return true;
    }
}
