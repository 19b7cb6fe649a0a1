/*
 * Finds a GameObject tagged with anchorTag and caches its transform; the lookup is repeated on
 * each access until one is found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnchorToOtherObject : MonoBehaviour
{
    public bool individualRotation;
    public string anchorTag = string.Empty;

    Transform anchorTransform;

    Transform AnchorTransform
    {
        get
        {
            // Unity's null comparison also treats a destroyed transform as null, so a destroyed
            // anchor triggers a fresh search.
            if (anchorTransform == null)
            {
                GameObject anchorObject = GameObject.FindWithTag(anchorTag);
                if (anchorObject != null)
                {
                    anchorTransform = anchorObject.transform;
                }
            }
            return anchorTransform;
        }
    }
}
