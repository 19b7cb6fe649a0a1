/*
 * On Start, registers the sibling MenuWindow's name with VideoAdRequest under the chosen video ad
 * variant, and removes that name again when the object is destroyed.
 */
using UnityEngine;

public class RegisterVideoAdMenuWindow : MonoBehaviour {

    public VideoAdRequest.VideoAdVariant videoAdVariant = VideoAdRequest.VideoAdVariant.CRASH;
    private MenuWindow menu = null;
    private string menuName;

    private void Start()
    {
        menu = GetComponent<MenuWindow>();
        if (menu != null)
        {
            menuName = menu.name;
            VideoAdRequest.RegisterVideoAdMenu(menuName, videoAdVariant);
        }
    }

    private void OnDestroy()
    {
        VideoAdRequest.RemoveVideoAdMenu(menuName);
    }
}
