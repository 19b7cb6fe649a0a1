/*
 * Waits two frames after Start, then calls ApplicationInitialization.InitInstance.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneAfterInit : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return StartCoroutine(ParkingGame.Util.WaitForFrames(2));
        ApplicationInitialization.InitInstance();
    }
}
