using UnityEngine;

/// <summary>
/// An element of a SlideList, of the given size in the list's local units.
/// </summary>
public class ListElement : MonoBehaviour
{
    public Vector2 size;

    [HideInInspector]
    public SlideList slideList;

    public Vector2 Size
    {
        get { return size; }
    }
}
