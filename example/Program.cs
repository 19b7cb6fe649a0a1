using UnityEngine;

/// <summary>The host's part: registers the scenes, starts "loading" and runs the frame loop.</summary>
public static class Program
{
    public static void Main()
    {
        Scenes.RegisterAll();
        EngineHost.Start("loading");
        EngineHost.RunSeconds(5f);
    }
}
