// Stand-in for iTween (the tweening library): MoveTo as a component on the target that moves it each frame from
// where it stands to the given position over "time" seconds after "delay", with iTween's default easing
// (easeOutExpo), in local or world space ("islocal"), once or repeating ("looptype" none, loop, pingPong).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    Vector3 from;
    Vector3 to;
    bool isLocal;
    float time = 1f;
    float delay;
    LoopType loopType = LoopType.none;
    float runningTime;
    bool started;
    bool reverse;

    /// <summary>Pairs of key and value into a Hashtable.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashTable = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hashTable[args[i]] = args[i + 1];
        }
        return hashTable;
    }

    /// <summary>A new move replaces any running on the target.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
        {
            running.enabled = false;
            Destroy(running);
        }
        iTween tween = target.AddComponent<iTween>();
        tween.to = (Vector3)args["position"];
        if (args.Contains("islocal"))
        {
            tween.isLocal = (bool)args["islocal"];
        }
        if (args.Contains("time"))
        {
            tween.time = System.Convert.ToSingle(args["time"]);
        }
        if (args.Contains("delay"))
        {
            tween.delay = System.Convert.ToSingle(args["delay"]);
        }
        if (args.Contains("looptype"))
        {
            tween.loopType = (LoopType)args["looptype"];
        }
    }

    void Update()
    {
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!started)
        {
            from = isLocal ? transform.localPosition : transform.position;
            started = true;
        }
        runningTime += Time.deltaTime;
        float percentage = time > 0f ? Mathf.Clamp01(runningTime / time) : 1f;
        Apply(reverse ? 1f - percentage : percentage);
        if (percentage < 1f)
        {
            return;
        }
        switch (loopType)
        {
            case LoopType.none:
                Destroy(this);
                break;
            case LoopType.loop:
                runningTime = 0f;
                Apply(0f);
                break;
            case LoopType.pingPong:
                runningTime = 0f;
                reverse = !reverse;
                break;
        }
    }

    void Apply(float percentage)
    {
        float eased = percentage >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * percentage);
        Vector3 position = from + (to - from) * eased;
        if (isLocal)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
    }
}
