/*
 * Shows an integer count on a label, optionally through a format string, and animates changes to
 * it. When animation is allowed, setting Count starts two coroutines: one pulses the label's scale
 * and one rolls the shown number toward the new value. The scale captured in Awake is the size
 * each pulse returns to.
 */
using UnityEngine;
using System.Collections;

public class DisplayItemCount : MonoBehaviour
{
    public enum AnimationType
    {
        None = -1,
        Lerp,
        Beat
    }

    public Label label;

    private Vector3 baseTextScale;
    private int count;

    public bool animate = true;
    public float baseAnimationtime = 0.5f;
    public float animationDelay = 0.5f;
    public float scaleFactor = 1.25f;
    /// <summary>
    /// Used with string.Format, where {0} stands for the count; for example "x{0}" shows "x5".
    /// </summary>
    public string displayFormat = string.Empty; 

    protected void Awake()
    {
        if (label == null)
        {
            label = GetComponent<Label>();
        }

        // Captured before any animation runs, so a pulse that ends always restores this size and
        // never a mid-pulse one.
        baseTextScale = label.transform.localScale;
    }

    public int Count
    {
        get
        {
            return count;
        }
        set
        {
            // Coroutines cannot run on an inactive object, so then, as without animation, the
            // label is set at once.
            if (enabled && animate && gameObject.activeInHierarchy)
            {
                if (count < value)
                {
                    // A rising count grows the label; with scaleFactor 1.25 and baseAnimationtime
                    // 0.5, x and y scale up by 25% over 0.15 s, hold for 0.35 s, then snap back.
                    StartCoroutine(AnimateBeatText(baseTextScale, Vector3.Scale(baseTextScale, new Vector3(scaleFactor, scaleFactor, 1)), 0.15f, baseAnimationtime - 0.15f));
                }
                else
                {
                    // A falling or unchanged count shrinks the label by 1 / scaleFactor instead.
                    StartCoroutine(AnimateBeatText(baseTextScale, Vector3.Scale(baseTextScale, new Vector3(1 / scaleFactor, 1 / scaleFactor, 1)), 0.15f, baseAnimationtime - 0.15f));
                }
                StartCoroutine(AnimationLerpText(count, value, baseAnimationtime));
            }
            else
            {
                SetLabelText(value.ToString());
            }
            // The new value is stored only after the coroutines have started, so they receive the
            // old count as their starting point.
            count = value;
        }
    }

    IEnumerator AnimationLerpText(int from, int to, float animationTime)
    {
        float lastFrameTime = Time.realtimeSinceStartup;
        float elapsedTime = 0;

        int tmp = from;
        while (elapsedTime < animationTime)
        {
            // Lerps from the running value and truncates it to int, so the number eases toward the
            // target; the final call after the loop shows the exact value.
            tmp = (int)Mathf.Lerp(tmp, to, elapsedTime / animationTime);
            elapsedTime = Time.realtimeSinceStartup - lastFrameTime;
            SetLabelText(tmp.ToString());
            yield return 0;
        }

        SetLabelText(to.ToString());
    }

    void SetLabelText(string value)
    {
        if (string.IsNullOrEmpty(displayFormat))
        {
            label.Text = value;
        }
        else
        {
            label.Text = string.Format(displayFormat, value);
        }
    }

    IEnumerator AnimateBeatText(Vector3 from, Vector3 to, float animationTime, float waitTime)
    {
        float lastFrameTime = Time.realtimeSinceStartup;
        float elapsedTime = 0;

        while (elapsedTime < animationTime)
        {
            // Lerps from the current scale, so the growth eases in; realtime keeps the pulse
            // running when time scale is zero.
            label.transform.localScale = Vector3.Lerp(label.transform.localScale, to, elapsedTime / animationTime);
            elapsedTime = Time.realtimeSinceStartup - lastFrameTime;
            yield return 0;
        }

        elapsedTime = Time.realtimeSinceStartup - lastFrameTime;

        // Holds the pulsed scale until animationTime plus waitTime has passed since the start.
        while (elapsedTime < animationTime + waitTime)
        {
            elapsedTime = Time.realtimeSinceStartup - lastFrameTime;
            yield return 0;
        }

        label.transform.localScale = from;
    }
}
