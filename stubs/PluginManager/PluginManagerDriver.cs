// Stand-in for the platform plugin's native side (PluginManager): a hidden object kept across scene loads
// that delivers the plugin's answers on later frames and reports the app going to the background and back.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginManagerDriver : MonoBehaviour
{
    private sealed class Pending
    {
        public int Frame;
        public float At;
        public Action Answer;
    }

    private readonly List<Pending> answers = new List<Pending>();

    private static PluginManagerDriver instance;

    /// <summary>Runs the answer once at least the given seconds of game frames (unscaled) have passed, never in the calling frame.</summary>
    public static void Answer(float delay, Action answer)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("PluginManager");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            instance = go.AddComponent<PluginManagerDriver>();
        }
        instance.answers.Add(new Pending { Frame = Time.frameCount, At = Time.unscaledTime + delay, Answer = answer });
    }

    public static void Clear()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
        instance = null;
    }

    private void Update()
    {
        foreach (Pending pending in answers.ToArray())
        {
            if (Time.frameCount > pending.Frame && Time.unscaledTime >= pending.At)
            {
                answers.Remove(pending);
                pending.Answer();
            }
        }
    }

    private void OnApplicationPause(bool paused)
    {
        PluginManager.ApplicationPaused(paused);
    }
}
