using System.Collections;
using UnityEngine;

/// <summary>
/// A kept object that runs coroutines for classes that are not MonoBehaviours, or whose coroutines
/// must outlive a scene load. Created on first use.
/// </summary>
public class CoroutineHost : MonoBehaviour
{
    private static CoroutineHost instance;

    public static CoroutineHost Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject hostObject = new GameObject("CoroutineHost");
                DontDestroyOnLoad(hostObject);
                instance = hostObject.AddComponent<CoroutineHost>();
            }
            return instance;
        }
    }

    /// <summary>
    /// The returned Coroutine can be yielded to wait for the routine's end.
    /// </summary>
    public static Coroutine HostCoroutine(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }
}
