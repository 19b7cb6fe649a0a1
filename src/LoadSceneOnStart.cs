/*
 * At start, logs a warning if no scene name is set, otherwise resets the time scale to 1; either
 * way it then yields one frame.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneOnStart : MonoBehaviour
{
    public string sceneName = UnitySceneManager.MenuSceneName;
    IEnumerator Start()
    {
        if(string.IsNullOrEmpty(sceneName))
        {
            Debug.LogWarning("Scene name is not set");
        }
        else
        {
            Time.timeScale = 1.0f;
        }
        yield return null; 
    }
}
