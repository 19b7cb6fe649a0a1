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

    /// <summary>A finger put down on the screen point and held there for a frame.</summary>
    static void Press(Vector2 at)
    {
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = at });
        EngineHost.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Stationary, position = at });
        EngineHost.Frame();
    }

    [Fact]
    public void PlaneStartsInTheAirFliesTheCheckpointAndWinsOnTouchingDown()
    {
        Play("level46");
        FlightManager flight = FlightManager.Instance;
        EngineHost.RunSeconds(1.5f);
        FlightSimulator plane = flight.flightSim;
        Assert.True(plane.levelStartInAir && plane.propellerSound.sound.isPlaying);
        Assert.Equal(GameState.WaitingForPlayer, GameManager.Instance.GameState);
        Assert.Contains("GO!", Messages());

        EngineHost.RunSeconds(1.5f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        EngineHost.RunSeconds(2.5f);
        Assert.True(WaypointManager.Instance.VisitedAll);
        Transform chase = Object.FindObjectOfType<FlightCamera>().transform;
        Assert.InRange(plane.transform.position.z - chase.position.z, 8f, 14f);

        plane.transform.position = new Vector3(0f, -0.01f, 100f);
        plane.transform.rotation = Quaternion.identity;
        EngineHost.RunSeconds(3f);
        Assert.Equal(GameResult.Success, GameManager.Instance.GameResult);
        Assert.Equal(GameState.EndGameScreen, GameManager.Instance.GameState);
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
    public void CasualPlaneRaisesItsGearAtTheFirstCheckpointLowersItForLandingAndBrakes()
    {
        Play("level41");
        FlyScript plane = FlyScript.Instance;
        GameObject gear = GameObject.Find("FrontGear");
        Assert.Null(FlightManager.Instance);
        VehicleAudioEffectsTests.Pedal("Throttle", 1f);
        EngineHost.RunSeconds(1f);
        Assert.Matches("SPEED: [1-9]", GameObject.Find("_PPSpeedIndicator").GetComponent<exSpriteFont>().text);
        Assert.Equal("ALTITUDE: 0", GameObject.Find("_PPAltitudeIndicator").GetComponent<exSpriteFont>().text);
        Assert.True(Object.FindObjectOfType<ConcordeEngineSmog>().smog.isPlaying);
        for (int i = 0; i < 600 && WaypointManager.Instance.ActiveWaypointIndex == 0; i++) EngineHost.Frame();
        Assert.False(gear.activeSelf);

        for (int i = 0; i < 600 && !WaypointManager.Instance.VisitedAll; i++) EngineHost.Frame();
        Assert.True(gear.activeSelf);
        Assert.Contains("LANDING", Messages());
        VehicleAudioEffectsTests.Pedal("Throttle", 0f);
        EngineHost.RunFrames(2);
        BreakButton brake = BreakButton.Instance;
        Assert.True(brake.gameObject.activeSelf);
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(1040f, 160f) });
        EngineHost.Frame();
        Assert.False(brake.gameObject.activeSelf);
        EngineHost.RunSeconds(5f);
        Assert.Equal(Vector3.zero, plane.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void CasualPlaneTrailsItsWingsOnlyInAHighFastBank()
    {
        Play("level41");
        FlyScript plane = FlyScript.Instance;
        ParticleEmitter trails = plane.GetComponentInChildren<ParticleEmitter>();
        Vector2 stick = new Vector2(640f - 450f, 360f - 200f);
        Press(stick);
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = stick + new Vector2(45f, 0f) });
        EngineHost.RunFrames(30);
        Assert.Equal(1f, PlayerInput.Instance.CyclicLeftRight, 1);
        Assert.False(trails.enabled);

        plane.transform.position = new Vector3(0f, 200f, 0f);
        plane.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 150f);
        VehicleAudioEffectsTests.Pedal("Throttle", 1f);
        EngineHost.RunFrames(2);
        Assert.True(trails.enabled);
    }
}
