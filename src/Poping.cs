/*
 * Pulses this object's x and y scale up and down while CanPoping is true. SetBool switches the
 * pulsing on or off and resets the scale to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Timers;
using System.Collections;

public class Poping : MonoBehaviour {
    public bool CanPoping = false;
    private bool ScaleWay;
    private float Scaler;


    public void SetBool(bool setter)
    {
        CanPoping = setter;
        if (setter == false)
        {
            StopCoroutine("PopingEnumerator");
            transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine("PopingEnumerator");
        }
    }

	void Start () {
        if (CanPoping == true)
        {
            // Scaler is taken from the current x scale only here. Later steps add or subtract 0.02
            // from it.
            Scaler = gameObject.transform.localScale.x;
            StartCoroutine("PopingEnumerator");
        }
        else
        {
            gameObject.transform.localScale = new Vector3(1,1,1);
        }
	}
    IEnumerator PopingEnumerator ()
    {
        while (CanPoping == true)
        {
            if (ScaleWay == false)
            {
                // Shrinks until x is no longer above 0.8, then grows until it reaches 1.2,
                // flipping ScaleWay at each bound. Starting from 1.0, the way down takes about ten
                // steps.
                if (gameObject.transform.localScale.x > 0.8f)
                {
                    Scaler -= 0.02f;
                    gameObject.transform.localScale = new Vector3(Scaler, Scaler, 1);
                }
                else { ScaleWay = true; }
            }
            else
            {
                if (gameObject.transform.localScale.x < 1.2f)
                {
                    Scaler += 0.02f;
                    gameObject.transform.localScale = new Vector3(Scaler, Scaler, 1);

                }
                else { ScaleWay = false; }
            }
            // WaitForSecondsRealtime uses unscaled time, so the pulse keeps going while the time
            // scale is 0.
            yield return new WaitForSecondsRealtime(0.01f);
        }
        yield break;
    }

	void Update () {
        
	}
}
