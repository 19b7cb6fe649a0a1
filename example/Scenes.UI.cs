using UnityEngine;

/// <summary>GUI helpers in GUI units (pixels from the screen centre): shapes, tweens, sliding menus.</summary>
public static partial class Scenes
{
    /// <summary>A blank shape of the given size, so its renderer has bounds.</summary>
    static GameObject Quad(string name, Transform parent, float x, float y, float width, float height)
    {
        GameObject go = Shape(Obj(name, parent), Vector3.zero, new Vector3(width, height, 0f));
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>A move animation between two local positions.</summary>
    static GameObjectAnimation Tween(GameObject go, Vector3 from, Vector3 to, float time)
    {
        GameObjectAnimation animation = go.AddComponent<GameObjectAnimation>();
        animation.animationTime = time;
        animation.animationData = new[] { new AnimationData { isUsed = true, positionFrom = from, positionTo = to } };
        return animation;
    }

    /// <summary>
    /// A menu window that slides in from the right (x = 1280) in 0.5 s of real time (also over a paused level), to
    /// where it stands: in front of the menus that stay behind it, a popup also in front of their grids' buttons.
    /// </summary>
    static MenuWindow SlidingMenu(string name, MenuWindowType type)
    {
        MenuWindow menu = HidingWindow(name);
        menu.windowType = type;
        menu.transform.localPosition = type == MenuWindowType.PopupWindow ? 2f * Vector3.back : Vector3.back;
        GameObjectAnimation animation = menu.GetComponent<GameObjectAnimation>();
        animation.InitStartValues();
        animation.animationTime = 0.5f;
        animation.animationData[0].positionFrom = new Vector3(1280f, 0f, 0f);
        return menu;
    }
}
