using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using UnityEngine;

/// <summary>
/// Each test runs as a fresh install in a fresh process: besides the engine and the plugin, the saved data and
/// the game's plain singletons and static events (which outlive EngineHost.Reset) start empty. The console is
/// kept, since the plugin stand-in prints what it is told (analytics, ads).
/// </summary>
public abstract class FreshGame : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected FreshGame()
    {
        EngineHost.Reset();
        PluginManager.Reset();
        foreach (string dir in Directory.GetDirectories(Application.persistentDataPath)) Directory.Delete(dir, true);
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (Type type in typeof(ApplicationInitialization).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            foreach (FieldInfo field in type.GetFields(statics).Where(f => !f.IsInitOnly && !f.IsLiteral))
            {
                bool singleton = field.FieldType == type && field.Name.IndexOf("instance", StringComparison.OrdinalIgnoreCase) >= 0;
                if (singleton || type.GetEvent(field.Name, statics) != null) field.SetValue(null, null);
            }
        }
        foreach (string saved in new[] { "Scores", "Statistics" })
        {
            if (Directory.Exists(IOUtils.DataPath + saved)) Directory.Delete(IOUtils.DataPath + saved, true);
        }
        typeof(UnitySceneManager).GetProperty("IsLoading").SetValue(null, false);
        AdManager.UnblockAllAds();
        Console.SetOut(Log);
    }

    /// <summary>Starts the game at the loading scene, the first-launch menu skip done unless asked, and runs until the menu is up.</summary>
    protected static void StartGame(bool menuSkipDone = true)
    {
        Scenes.RegisterAll();
        if (menuSkipDone) PlayerPrefs.SetInt("WasMenuSkipped", 1);
        EngineHost.Start("loading");
        EngineHost.RunFrames(10);
    }

    /// <summary>Starts the game, then loads the level's scenery and the game scene, as a mission button does.</summary>
    protected static void Play(string level, GameDifficulty difficulty = GameDifficulty.Normal, GameMode mode = GameMode.Required)
    {
        StartGame();
        Settings.LevelSettings settings = Settings.GameSettings.Instance.levelSettings;
        settings.GameMode = mode;
        settings.GameDifficulty = difficulty;
        settings.LevelName = level;
        UnitySceneManager.LoadUnityScene(UnitySceneManager.GameSceneName);
        EngineHost.RunFrames(5);
    }

    /// <summary>Starts the game at the loading scene for a player whom the remote config shows the menus, and runs until the menu is up.</summary>
    protected static void Menu()
    {
        PluginManager.SetRemoteParameter("FIRST_START_MENUS_SKIP", "false");
        StartGame(menuSkipDone: false);
    }

    protected static GameManager Game { get { return GameManager.Instance; } }

    /// <summary>The text of the level's message label.</summary>
    protected static string Message { get { return GameObject.Find("MessageLabel").GetComponent<Label>().Text; } }

    protected static bool Open(string menu) { return MenuManager.Instance.GetMenu(menu).CurrentMenuState == MenuWindow.MenuState.Open; }

    /// <summary>Drives with the pedal lever until the condition holds, then brakes to a stop.</summary>
    protected static void DriveAndStop(Func<bool> until)
    {
        Program.Pedal(60f, until);
        Program.Pedal(-150f, () => Game.Vehicle.Velocity < 0.01f);
        Program.Lift();
    }

    /// <summary>Leaves the level: its objects are destroyed with OnDestroy, which undoes what they changed in the game's config.</summary>
    protected static void Leave()
    {
        UnitySceneManager.LoadUnityScene("empty");
        EngineHost.RunFrames(2);
    }
    /// <summary>A finger down and up at a GUI point (pixels from the screen centre).</summary>
    protected static void Tap(float x, float y)
    {
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            Input.SetTouches(new Touch { phase = phase, position = new Vector2(640f + x, 360f + y) });
            EngineHost.Frame();
        }
        Input.SetTouches();
    }

    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        EngineHost.Frame();
        Input.SetKey(key, false);
        EngineHost.Frame();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
