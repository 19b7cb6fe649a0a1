/*
 * Picks a random string from one group of texts, where a subclass maps an input value to that
 * group's index in Texts.
 */
using System.Linq;
using UnityEngine;

public abstract class ConditionalText : MonoBehaviour
{
    public abstract string[][] Texts  { get;  }

    protected abstract int ConditionSelector(float input);

    public virtual string GetText(float value)
    {
        return GetRandomText(Texts[ConditionSelector(value)]);
    }

    public virtual string GetRandomText(string[] texts)
    {
        return texts.ElementAt(Random.Range(0, texts.Length));
    }
}
