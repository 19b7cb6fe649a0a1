/*
 * Drives the game's scenes through EngineHost to check how its cameras behave: the chase rig's
 * distance and look-ahead, the view buttons and the cabin camera with its mirror, a zone that
 * narrows the rig's limits, the level intro, the debug target nudge, and the demo and helicopter
 * cameras. Each test starts from the empty state that FreshGame's constructor sets up. It loads a
 * level with StartLevel, or the demo scene with Scenes.RegisterAll and EngineHost.Start. It then
 * feeds touches frame by frame and reads the rig's fields. StartLevel must run before anything
 * reads rig.
 */
using System.Linq;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using UnityEngine;
using Xunit;
using CamType = ParkingGame.Cameras.CameraType;

/// <summary>The chase camera, the view buttons and the cabin, camera zones, the level intro and the other follow cameras.</summary>
public class CameraTests : FreshGame
{
    /// <summary>
    /// Chase camera rig of the loaded level. It stays null until StartLevel finds it, and xUnit
    /// builds a new instance of the class for each test.
    /// </summary>
    CarCameras rig;

    /// <summary>Plays the level (by default the free drive, Sandbox level01) until its vehicle is in, with its chase camera.</summary>
    Vehicle StartLevel(string level = "level01", GameMode mode = GameMode.Sandbox)
    {
        // Difficulty is left at Play's Normal, and the mode is passed on by name.
        Play(level, mode: mode);
        rig = Object.FindObjectOfType<CarCameras>();
        return GameManager.Instance.Vehicle;
    }

    /// <summary>
    /// Rounds each value to the nearest whole number so that angles and distances the camera eases
    /// towards can be compared exactly. For example, 179.6 becomes 180.
    /// </summary>
    static float[] Round(params float[] values)
    {
        return values.Select(Mathf.Round).ToArray();
    }

    [Fact]
    public void ChaseCameraFollowsTheVehicleAndLooksAheadOfItFromAbove()
    {
        Transform car = StartLevel().transform;
        // The lever is set with a condition already met, so the seconds given to RunSeconds decide
        // how long each push lasts: forward for 2 s, then the opposite way for 3 s.
        Program.Pedal(150f, () => true);
        EngineHost.RunSeconds(2f);
        Program.Pedal(-150f, () => true);
        EngineHost.RunSeconds(3f);
        Assert.True(car.position.z > 5f);
        // The rig must be 10 from the car, checked to one decimal. Since it is also more than 8
        // behind the car along z, the rest of that distance is height, so it looks down from
        // behind.
        Assert.Equal(10f, Vector3.Distance(rig.transform.position, car.position), 1);
        Assert.True(rig.transform.position.z < car.position.z - 8f);

        // At pitch 89 the camera is nearly straight above the car. A horizontal gap over 5 after
        // more driving therefore points to the look-ahead held in targetOffset rather than to the
        // pitch.
        rig.pitchAngle = 89f;
        Program.Pedal(150f, () => true);
        EngineHost.RunSeconds(2f);
        Vector3 ahead = rig.transform.position - car.position;
        Assert.NotEqual(Vector3.zero, rig.targetOffset);
        Assert.True(new Vector2(ahead.x, ahead.z).magnitude > 5f);
    }

    [Fact]
    public void ViewButtonsSwitchOutsideViewsAndTheCabinWithItsMirrors()
    {
        // Found with includeInactive true, because the mirror is switched off outside the cabin
        // view.
        GameObject mirror = StartLevel().GetComponentInChildren<EnableInCabView>(true).gameObject;
        CameraSettingsManager cameras = CameraSettingsManager.Instance;
        Assert.Equal(RelativeCameraPosition.Back, cameras.CurrentCameraPosition);
        Assert.Equal(0f, rig.yawAngle);
        Assert.False(mirror.activeSelf);

        // Tap(-400, 300) lands at screen (240, 660). It swings the rig to yaw 180 and leaves only
        // the Front switch button on.
        Tap(-400f, 300f);
        Assert.Equal(180f, rig.yawAngle);
        Assert.Equal(new[] { "Front" }, Object.FindObjectsOfType<CameraPositionCommand>().Where(b => b.button.State).Select(b => b.name));

        // Tap(0, 300), at (640, 660), picks the cabin. The cab camera takes over from the rig's
        // camera and the mirror is shown.
        Tap(0f, 300f);
        Assert.Equal(CamType.Cabin, cameras.CurrentCamType);
        Assert.True(cameras.CabCamera.enabled && !rig.camera.enabled && mirror.activeSelf);

        // Called directly for the outside rear view, which must re-enable the rig camera, hide the
        // mirror and put yaw back to 0.
        Object.FindObjectOfType<ToggleView>().ChangeCamera(CamType.Outside, RelativeCameraPosition.Back);
        Assert.True(rig.camera.enabled && !cameras.CabCamera.enabled && !mirror.activeSelf);
        Assert.Equal(0f, rig.yawAngle);

        // A drag over the free-look area leaves the preset for the Free position and orbits the vehicle.
        foreach (var (phase, x) in new[] { (TouchPhase.Began, 0f), (TouchPhase.Moved, 50f), (TouchPhase.Moved, 100f), (TouchPhase.Ended, 100f) })
        {
            // Touches at y 260, 100 pixels below the centre, slide 100 pixels right over four
            // frames.
            Input.SetTouches(new Touch { phase = phase, position = new Vector2(640f + x, 260f) });
            EngineHost.Frame();
        }
        Assert.Equal(RelativeCameraPosition.Free, cameras.CurrentCameraPosition);
        Assert.NotEqual(0f, rig.yawAngle);
    }

    [Fact]
    public void BoathouseZoneNarrowsTheLimitsWhileTheBoatIsInsideAndPutsCenterViewBack()
    {
        // 3000 is Unity's render queue for transparent materials.
        Transform boat = StartLevel("level31", GameMode.Required).transform;
        Assert.Equal(3000, GameObject.Find("Water").GetComponent<Renderer>().sharedMaterial.renderQueue);
        // The view is chosen once under way: at the start the intro eases the camera back to the rear view.
        Program.Pedal(60f, () => boat.position.z > 5f);
        // Tap(-100, 300), at (540, 660), picks the Center preset.
        Tap(-100f, 300f);
        Assert.Equal(RelativeCameraPosition.Center, CameraSettingsManager.Instance.CurrentCameraPosition);

        // The boathouse's zone spans z 30 to 50.
        Program.Pedal(60f, () => boat.position.z > 40f);
        // Inside the zone the pitch range narrows to 5–30 and the maximum distance to 8, and the
        // preset is forced to Back. Past z 60 the rig returns to -2–90 and 25, and the Center view
        // chosen before comes back.
        Assert.Equal(new[] { 5f, 30f, 8f }, new[] { rig.pitchAngleMin, rig.pitchAngleMax, rig.distanceMax });
        Assert.Equal(RelativeCameraPosition.Back, CameraSettingsManager.Instance.CurrentCameraPosition);

        DriveAndStop(() => boat.position.z > 60f);
        Assert.Equal(new[] { -2f, 90f, 25f }, new[] { rig.pitchAngleMin, rig.pitchAngleMax, rig.distanceMax });
        Assert.Equal(RelativeCameraPosition.Center, CameraSettingsManager.Instance.CurrentCameraPosition);
    }

    [Fact]
    public void LevelIntroSweepsToTheRearViewAndTheReturnEndsOncePlayStarts()
    {
        StartLevel("level10", GameMode.Required);
        // The intro starts facing the vehicle from the front, high and far: yaw 180, pitch 40,
        // distance 30. Four seconds later it rests at the rear view of 0, 20 and 10.
        Assert.Equal(new[] { 180f, 40f, 30f }, Round(rig.yawAngle, rig.pitchAngle, rig.distance));

        EngineHost.RunSeconds(4f);
        Assert.Equal(new[] { 0f, 20f, 10f }, Round(rig.yawAngle, rig.pitchAngle, rig.distance));
        Assert.True(Object.FindObjectsOfType<SwitchButton>().Single(b => b.name == "Back").State);

        // Once the state is Playing, a Front tap must keep yaw 180 two frames later, so the
        // intro's ease back to the rear no longer holds the camera.
        Program.Pedal(150f, () => true);
        EngineHost.RunSeconds(1f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        Program.Lift();
        Tap(-400f, 300f);
        EngineHost.RunFrames(2);
        Assert.Equal(RelativeCameraPosition.Front, CameraSettingsManager.Instance.CurrentCameraPosition);
        Assert.Equal(180f, rig.yawAngle);
    }

    [Fact]
    public void DebugButtonsDetachAndNudgeTheCameraTargetAndARestartUnlocksTheCamera()
    {
        // Initialization runs first, so the remote parameter is in place before the level loads.
        // The tap at (1140, 660) can then hit the debug button that parameter allows.
        ApplicationInitialization.InitInstance();
        EngineHost.RunFrames(3);
        PluginManager.SetRemoteParameter("CAN_DISABLE_GUI", "true");
        StartLevel();

        // Detaching moves the rig onto a target named TMPDisconnectTarget and locks the camera
        // settings. Its position is kept so the nudge can be measured against it.
        Tap(500f, 300f);
        Assert.Equal("TMPDisconnectTarget", rig.target.name);
        Assert.True(CameraSettingsManager.Instance.isInLockedState);
        Vector3 frozen = rig.target.position;

        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            // A tap at screen (1040, 660), each phase held for ten frames, must shift the detached
            // target by 0.5 along x.
            Input.SetTouches(new Touch { phase = phase, position = new Vector2(640f + 400f, 660f) });
            EngineHost.RunFrames(10);
        }
        Assert.Equal(frozen.x + 0.5f, rig.target.position.x, 3);

        // Loading the level again must clear the lock.
        GameManager.Instance.LoadLevel();
        EngineHost.RunFrames(3);
        Assert.False(CameraSettingsManager.Instance.isInLockedState);
    }

    [Fact]
    public void SideCameraFollowsTheDemoCubeCar()
    {
        Scenes.RegisterAll();
        EngineHost.Start("demo");
        GameObject.Find("CubeCar").transform.position = new Vector3(5f, 0f, 0f);
        EngineHost.Frame();
        // After one frame the side camera keeps its offset of (0, 10, -10) from the cube car.
        Assert.Equal(new Vector3(5f, 10f, -10f), GameObject.Find("SideCamera").transform.position);
    }

    [Fact]
    public void TheLevelsMenusVehicleCameraViewportIsSquare()
    {
        StartGame();
        // An aspect of 1 means the viewport is as wide as it is high.
        Assert.Equal(1f, GameObject.Find("VehicleCamera").GetComponent<Camera>().aspect);
    }

    [Fact]
    public void HelicopterPadsSetItsControlsAndItFliesOnThem()
    {
        StartLevel("level36", GameMode.Required);
        Transform helicopter = GameManager.Instance.Vehicle.transform;
        // Two fingers go down at (200, 200) and (1000, 200), then each moves by (40, 30). The
        // stick reads 0.8 and 0.6, in the same ratio as the pixel offsets, and throttle and tail
        // rotor read 1.
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(200f, 200f) }, new Touch { fingerId = 1, phase = TouchPhase.Began, position = new Vector2(1000f, 200f) });
        EngineHost.Frame();
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(240f, 230f) }, new Touch { fingerId = 1, phase = TouchPhase.Moved, position = new Vector2(1040f, 230f) });
        EngineHost.RunFrames(3);
        Assert.Equal(0.8f, PlayerInput.Instance.CyclicLeftRight, 3);
        Assert.Equal(0.6f, PlayerInput.Instance.CyclicUpDown, 3);
        Assert.Equal(new[] { 1f, 1f }, new[] { PlayerInput.Instance.Throttle, PlayerInput.Instance.TailRotor });
        Assert.True(GameObject.Find("Cyclic").GetComponent<ExampleDpadRendering>().dpadKnob.activeSelf);

        EngineHost.RunSeconds(3f);
        // After 3 s the helicopter is above 5, more than 10 from the origin on the ground plane,
        // and turned past 90 degrees. The map camera sits straight above it at height 50.
        Assert.True(helicopter.position.y > 5f && new Vector2(helicopter.position.x, helicopter.position.z).magnitude > 10f && helicopter.eulerAngles.y > 90f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        Assert.Equal(new Vector3(helicopter.position.x, 50f, helicopter.position.z), GameObject.Find("MapCamera").transform.position);
    }

    [Fact]
    public void DemoPadTurnsTheLookCamera()
    {
        Scenes.RegisterAll();
        EngineHost.Start("demo");
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(200f, 200f) });
        EngineHost.Frame();
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(240f, 230f) });
        EngineHost.RunFrames(3);
        Vector3 look = GameObject.Find("LookCamera").transform.localEulerAngles;
        // Unity reports local Euler angles in 0–360, so an x over 300 is a small negative tilt:
        // the drag turned the camera right and up.
        Assert.True(look.y > 20f && look.x > 300f);
    }
}
