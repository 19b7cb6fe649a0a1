using System;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;

/// <summary>
/// The host's part: registers the scenes, starts "loading" and runs the frame loop, playing the first level as a
/// player would (taps and the pedal lever on the screen) and printing what the game shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // The remote config shows this player the menus instead of skipping into the first level.
        PluginManager.SetRemoteParameter("FIRST_START_MENUS_SKIP", "false");
        Scenes.RegisterAll();
        MenuManager.Instance.MenuOpened += menu => Console.WriteLine("menu opened: " + menu.name);
        EngineHost.Start("loading");
        EngineHost.RunSeconds(3f);
        Console.WriteLine("scene: " + Application.loadedLevelName + ", coins: " + IAP.StoreManager.Instance.CurrencyCount);

        Tap("PlayButton");
        Tap("level01");
        EngineHost.RunSeconds(2f);
        Console.WriteLine("scene: " + Application.loadedLevelName + ", HUD time " + Text("ElapsedTime"));

        Park(3f, 0.5f);
        Console.WriteLine("parked: HUD time " + Text("ElapsedTime") + ", parking bar " + GameObject.Find("PrecisionBar").transform.localScale.x.ToString("F2"));
        EngineHost.RunSeconds(6f);

        EndScreen.Stars stars = EndScreen.Instance.stars;
        Console.WriteLine(Text("LevelName") + ": " + (GameObject.Find("ElementsSuccess") != null ? "success" : "failed")
            + ", time " + Text("Time") + " (target " + Text("TargetTime") + ", best " + Text("PersonalBest") + "), score " + Text("Score")
            + ", stars " + Array.FindAll(new[] { stars.star1, stars.star2, stars.star3 }, star => star.activeSelf).Length);
        Settings.LevelSettings level = Settings.GameSettings.Instance.loadedLevelSettings;
        var saved = LevelScoreDataManager.Instance.LoadModeScores(level.GameMode, level.GameDifficulty, level.VehicleType);
        Console.WriteLine("coins: " + IAP.StoreManager.Instance.CurrencyCount + "; saved: score " + saved[0].ScoreBest + ", stars " + saved[0].StarCount
            + ", time " + TextUtils.TimeFormater(saved[0].TimeBest) + "; next level " + saved[1].LevelState);
        Application.Quit();
    }

    /// <summary>The text of the named sprite font.</summary>
    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<exSpriteFont>().text;
    }

    /// <summary>Keeps finger 0 at a GUI point (pixels from the screen centre), frame by frame, until the condition holds (at most a minute).</summary>
    public static void Hold(Vector3 guiPoint, TouchPhase phase, Func<bool> until)
    {
        Vector2 position = DragObserver.Instance.Cam.WorldToScreenPoint(guiPoint);
        for (int i = 0; i < 3600; i++)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = position, phase = phase });
            EngineHost.Frame();
            if (until()) return;
        }
    }

    /// <summary>
    /// A finger down and up on the object, at its place on the screen seen through the GUI camera, once it stands in
    /// front of the camera (a menu that opens comes there within a few frames).
    /// </summary>
    public static void Tap(string name)
    {
        Transform target = GameObject.Find(name).transform;
        for (int i = 0; i < 60 && target.position.z < DragObserver.Instance.Cam.transform.position.z; i++) EngineHost.Frame();
        Vector3 point = target.position;
        Hold(point, TouchPhase.Began, () => true);
        Hold(point, TouchPhase.Ended, () => true);
    }

    /// <summary>The finger on the pedal lever, pushed up (throttle) or down (brake) from its rest point, until the condition holds.</summary>
    public static void Pedal(float push, Func<bool> until)
    {
        Vector3 lever = GameObject.Find("ThrottleLever").transform.position;
        if (Input.touchCount == 0) Hold(lever, TouchPhase.Began, () => true);
        Hold(lever + Vector3.up * push, TouchPhase.Moved, until);
    }

    /// <summary>
    /// Drives off up to the speed (m/s), rolls on until the HUD's parking bar is filled that far, brakes until the car
    /// stands, and lets go of the lever at its rest point.
    /// </summary>
    public static void Park(float speed, float brakeAtBar)
    {
        Pedal(60f, () => GameManager.Instance.Vehicle.Velocity > speed);
        Pedal(0f, () => GameObject.Find("PrecisionBar").transform.localScale.x > brakeAtBar);
        Pedal(-150f, () => GameManager.Instance.Vehicle.Velocity < 0.01f);
        Lift();
    }

    /// <summary>Moves the pedal lever back to its rest point and lifts the finger.</summary>
    public static void Lift()
    {
        Pedal(0f, () => true);
        Hold(GameObject.Find("ThrottleLever").transform.position, TouchPhase.Ended, () => true);
    }
}
