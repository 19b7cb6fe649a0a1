/*
 * Drops the frame-rate cap to 30 when focus is lost and restores 60 one frame after focus returns.
 */
using UnityEngine;
using System.Collections;

public class UnityFocusFix : MonoBehaviour 
{



    IEnumerator OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            yield return null;
            Application.targetFrameRate = 60;
        }
    }
}
