using UnityEngine;

/// <summary>
/// Base whose Awake subclasses extend.
/// </summary>
public class StoringMonoBehaviour : MonoBehaviour
{
    protected virtual void Awake()
    {
    }
}
