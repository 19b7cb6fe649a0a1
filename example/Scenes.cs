using UnityEngine;

/// <summary>Scene builders: each creates a scene's objects from the project's classes and sets their inspector fields.</summary>
public static partial class Scenes
{
    public static void RegisterAll()
    {
        EngineHost.RegisterScene("loading", Loading);
    }

    public static void Loading()
    {
        new GameObject("LoadSceneAfterInit");
    }
}
