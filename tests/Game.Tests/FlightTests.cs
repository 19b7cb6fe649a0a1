using System.Linq;
using ParkingGame.Gameplay;
using ParkingGame.Waypoints;
using UnityEngine;
using Xunit;

/// <summary>Flight on the airfield: the air start, checkpoints, landing, crashes and respawns, the joystick; the casual plane.</summary>
public class FlightTests : FreshGame
{
    static string[] Messages()
    {
        return Object.FindObjectsOfType<MessageLabel>().Select(l => l.GetComponent<exSpriteFont>().text).ToArray();
    }

    static float Number(string font)
    {
        return float.Parse(Program.Text(font).Split(' ')[1]);
    }

    static Vector2 OnScreen(string name)
    {
        return DragObserver.Instance.Cam.WorldToScreenPoint(GameObject.Find(name).transform.position);
    }

    /// <summary>
    /// Two fingers on the HUD, frame by frame until the condition holds (at most a minute): one on the pedal lever pushed
    /// up by the pixels given, one on the stick, put down on its centre (held there a frame) and held off it by stick()
    /// (down pulls the nose up).
    /// </summary>
    static void Fly(float throttle, System.Func<Vector2> stick, System.Func<bool> until)
    {
        Vector2 lever = OnScreen("ThrottleLever") + Vector2.up * throttle, joystick = OnScreen("FlightJoystick");
        TouchPhase[] phases = Input.touchCount == 0 ? new[] { TouchPhase.Began, TouchPhase.Stationary } : new TouchPhase[0];
        foreach (TouchPhase phase in phases)
        {
            Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = lever }, new Touch { fingerId = 1, phase = phase, position = joystick });
            EngineHost.Frame();
        }
        for (int i = 0; i < 3600 && !until(); i++)
        {
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = lever }, new Touch { fingerId = 1, phase = TouchPhase.Moved, position = joystick + stick() });
            EngineHost.Frame();
        }
    }

    /// <summary>A finger put down on the screen point and held there for a frame.</summary>
    static void Press(Vector2 at)
    {
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = at });
        EngineHost.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Stationary, position = at });
        EngineHost.Frame();
    }

    [Fact]
    public void PlaneStartsInTheAirFliesTheCheckpointsAndWinsOnTouchingDown()
    {
        Play("level49");
        FlightManager flight = FlightManager.Instance;
        EngineHost.RunSeconds(1.5f);
        FlightSimulator plane = flight.flightSim;
        Assert.True(plane.levelStartInAir && plane.propellerSound.sound.isPlaying);
        Assert.Equal(GameState.WaitingForPlayer, GameManager.Instance.GameState);
        Assert.Contains("GO!", Messages());

        EngineHost.RunSeconds(1.5f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        // The lever a little over half way up holds the plane's height through the checkpoints.
        Program.Pedal(90f, () => WaypointManager.Instance.VisitedAll);
        Transform chase = Object.FindObjectOfType<FlightCamera>().transform;
        Assert.InRange(plane.transform.position.z - chase.position.z, 8f, 14f);

        // The lever at rest, the nose dipped on the stick and brought level: too slow to hold its height, it sinks
        // onto the runway on its wheels.
        Program.Lift();
        Fly(0f, () => Vector2.up * 6f, () => plane.transform.eulerAngles.x > 5f);
        Fly(0f, () => Vector2.down * 6f, () => plane.transform.eulerAngles.x < 1f);
        Fly(0f, () => Vector2.zero, () => GameManager.Instance.GameState == GameState.EndGameScreen);
        Assert.Equal(GameResult.Success, GameManager.Instance.GameResult);
    }

    [Fact]
    public void CrashHidesThePlaneAndItRespawnsAtTheLastCheckpoint()
    {
        // On the easiest difficulty a crash does not end the level.
        Play("level47", difficulty: GameDifficulty.Baby);
        EngineHost.RunSeconds(3f);
        FlightSimulator plane = FlightManager.Instance.flightSim;
        for (int i = 0; i < 600 && plane.airplaneVisualModel.activeSelf; i++) EngineHost.Frame();
        Assert.False(plane.airplaneVisualModel.activeSelf || plane.propellerSound.sound.isPlaying);
        Assert.InRange(plane.transform.position.z, 130f, 150f);

        EngineHost.RunSeconds(2.5f);
        Assert.True(Vector3.Distance(new Vector3(150f, 50f, 60f), plane.transform.position) < 0.1f);
        Assert.True(plane.isRespawing && plane.airplaneVisualModel.activeSelf && plane.propellerSound.sound.isPlaying);
        EngineHost.RunSeconds(1f);
        Assert.Contains("GO!", Messages());
        EngineHost.RunSeconds(1.5f);
        Assert.False(plane.isRespawing);
        Assert.True(plane.transform.position.z > 65f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
    }

    [Fact]
    public void NoseFirstIntoTheRunwayIsACrashThatOpensTheCrashMenuAndAContinueFliesAgain()
    {
        Play("level49");
        EngineHost.RunSeconds(3f);
        FlightSimulator plane = FlightManager.Instance.flightSim;
        Fly(0f, () => Vector2.up * 60f, () => !plane.airplaneVisualModel.activeSelf);
        EngineHost.RunSeconds(1f);
        Assert.Equal(GameState.CheckingContinue, GameManager.Instance.GameState);
        Assert.True(Open("CrashVideoAdMenu"));

        Program.Tap("CrashVideoAdContinue");
        EngineHost.RunSeconds(1.5f);
        Program.Tap("RewindResume");
        EngineHost.RunSeconds(2.5f);
        Assert.True(plane.airplaneVisualModel.activeSelf);
        Assert.Equal(50f, plane.transform.position.y, 0);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
    }

    [Fact]
    public void JoystickSetsPitchAndRollWhileTouchedAndMovesTheElevator()
    {
        Play("level46");
        FlightManager flight = FlightManager.Instance;
        EngineHost.RunSeconds(2.5f);
        Transform elevator = GameObject.Find("Elevator").transform;
        Vector2 at = new Vector2(640f - 450f, 360f - 200f);
        Press(at);
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = at + new Vector2(15f, 60f) });
        EngineHost.RunFrames(30);
        Assert.True(flight.joystickIsInUse);
        Assert.Equal(1f, PlayerInput.Instance.CyclicUpDown, 1);
        Assert.Equal(0.5f, PlayerInput.Instance.CyclicLeftRight, 1);
        Assert.True(Quaternion.Angle(Quaternion.identity, elevator.localRotation) > 5f);

        Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = at + new Vector2(15f, 60f) });
        EngineHost.RunFrames(2);
        Assert.False(flight.joystickIsInUse);
        Assert.Equal(0f, PlayerInput.Instance.CyclicUpDown);
    }

    [Fact]
    public void CasualPlaneTakesOffRaisesItsGearLowersItForLandingBrakesAndTaxisIntoItsPlace()
    {
        Play("level44");
        GameObject gear = GameObject.Find("FrontGear");
        Assert.Null(FlightManager.Instance);
        Fly(150f, () => Vector2.zero, () => Number("_PPSpeedIndicator") > 120f);
        Assert.True(Object.FindObjectOfType<ConcordeEngineSmog>().smog.isPlaying);
        Fly(150f, () => Vector2.down * 30f, () => Number("_PPAltitudeIndicator") > 10f);

        // Idle, the stick keeping ALTITUDE about 12: through the first checkpoint and the last, on the approach.
        System.Func<Vector2> hold = () => Vector2.up * (Number("_PPAltitudeIndicator") > 14f ? 10f : Number("_PPAltitudeIndicator") < 10f ? -10f : 0f);
        Fly(0f, hold, () => WaypointManager.Instance.ActiveWaypointIndex > 0);
        Assert.False(gear.activeSelf);
        // Past the first checkpoint the waypoint arrow points on to the next one, ahead.
        Fly(0f, hold, () => FlyScript.Instance.transform.position.z > 300f);
        Assert.True(GameObject.Find("ArrowPP").transform.forward.z > 0.9f);
        Fly(0f, hold, () => WaypointManager.Instance.VisitedAll);
        Assert.True(gear.activeSelf);
        Assert.Contains("LANDING", Messages());

        // The nose a little down onto the runway below the landing speed, both fingers off, a roll on towards its place
        // and the brake button that shows on landing.
        Fly(0f, () => Vector2.up * 5f, () => BreakButton.Instance.gameObject.activeSelf);
        Assert.True(Number("_PPSpeedIndicator") < 170f);
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = OnScreen("ThrottleLever") }, new Touch { fingerId = 1, phase = TouchPhase.Ended, position = OnScreen("FlightJoystick") });
        EngineHost.Frame();
        float place = Object.FindObjectOfType<VehicleVisualPlacement>().transform.position.z;
        for (int i = 0; i < 600 && GameManager.Instance.Vehicle.transform.position.z < place - 30f; i++) EngineHost.Frame();
        Program.Tap("BreakButton");

        // Stopped short of its place, it taxis in on short pushes of the lever.
        for (int i = 0; i < 10 && GameManager.Instance.GameState == GameState.Playing; i++)
        {
            for (int f = 0; f < 600 && GameManager.Instance.Vehicle.Velocity > 0.01f; f++) EngineHost.Frame();
            Program.Pedal(30f, () => GameManager.Instance.Vehicle.Velocity > 2f);
            Program.Lift();
        }
        EngineHost.RunSeconds(2f);
        Assert.Equal(GameResult.Success, GameManager.Instance.GameResult);
    }

    [Fact]
    public void CasualPlaneTouchingDownTooFastExplodesThereAndOnTheEasiestDifficultyFliesOn()
    {
        Play("level41", GameDifficulty.Baby);
        GameObject plane = FlyScript.Instance.gameObject;
        Transform explosion = GameObject.Find("Explosion").transform;
        Fly(150f, () => Vector2.zero, () => Number("_PPSpeedIndicator") > 120f);
        Fly(150f, () => Vector2.down * 30f, () => Number("_PPAltitudeIndicator") > 5f);

        // The lever held up and the nose pushed down onto the runway: the explosion is left where it touched down, the
        // crash is handled (another go), and the plane, shown again, climbs away.
        Fly(150f, () => Vector2.up * 30f, () => explosion.position.z > 0f);
        Assert.True(Number("_PPSpeedIndicator") > 170f);
        Assert.Contains("再试一次！", Messages());
        Assert.True(plane.activeSelf && CrashHandling.Instance.CrashProtectionActive());
        Fly(150f, () => Vector2.down * 30f, () => Number("_PPAltitudeIndicator") > 10f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
    }

    [Fact]
    public void CasualPlaneTrailsItsWingsOnlyInAHighFastBank()
    {
        Play("level41");
        ParticleEmitter trails = FlyScript.Instance.GetComponentInChildren<ParticleEmitter>();
        Fly(150f, () => Vector2.right * 45f, () => Number("_PPSpeedIndicator") > 120f);
        Assert.Equal(1f, PlayerInput.Instance.CyclicLeftRight, 1);
        Assert.False(trails.enabled);

        Fly(150f, () => Vector2.down * 30f, () => Number("_PPAltitudeIndicator") > 150f);
        Fly(150f, () => Vector2.right * 45f, () => PlayerInput.Instance.CyclicLeftRight > 0.9f);
        EngineHost.RunFrames(2);
        Assert.True(trails.enabled);
    }
}
