/*
 * Plays each vehicle kind and the systems around it in the engine host: scenes, driving, sounds
 * and music, the siren, the menu dimmer, particles, radar, static people, frame rate and image
 * effects. Most tests load a level with the inherited helpers. They drive it with touches, with
 * the program's pedal, or with Pedal, which writes a named input control directly. They then run
 * frames or seconds and read physics, particle, audio, material and animator state. Two tests
 * register all scenes and start the demo scene directly. Material reads the private material of an
 * image effect by reflection, so that the values set on it can be checked.
 */
using System.Collections.Generic;
using System.Linq;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using UnityEngine;
using Xunit;

/// <summary>
/// The vehicle kinds of the program's levels, music and sounds, the siren, the menu dimmer, particles, radar and map,
/// static people and image effects.
/// </summary>
public class VehicleAudioEffectsTests : FreshGame
{
    /// <summary>Sets the named input control, as its pedal or pad would.</summary>
    internal static void Pedal(string name, float value)
    {
        // Bypasses touch handling by writing the value straight to the control. First throws if no
        // control has that name.
        Object.FindObjectsOfType<InputControll>().First(c => c.name == name).Value = value;
    }

    /// <summary>
    /// Each row gives a level, a component that its vehicle hierarchy must contain and the scenery
    /// its scene is named after.
    /// </summary>
    [Theory]
    [InlineData("level07", typeof(EnableInCabView), "city")]
    [InlineData("level09", typeof(Siren), "city")]
    [InlineData("level13", typeof(ExhaustParticleController), "city")]
    [InlineData("level17", typeof(CarSportMode), "city")]
    [InlineData("level23", typeof(Trailer), "city")]
    [InlineData("level28", typeof(BikeBiker), "city")]
    [InlineData("level33", typeof(BoatController), "harbour")]
    [InlineData("level38", typeof(HeliController), "heliport")]
    [InlineData("level43", typeof(FlyScript), "airstrip")]
    [InlineData("level48", typeof(FlightSimulator), "airfield")]
    public void EachMissionLoadsItsVehicleKindInItsScenery(string level, System.Type part, string scenery)
    {
        Play(level);
        // The scene name is "game_" plus the scenery, e.g. level33 loads game_harbour.
        Assert.Equal("game_" + scenery, Application.loadedLevelName);
        // Searches from the vehicle's parent, inactive objects included, so parts that start
        // disabled still count.
        Assert.NotNull(GameManager.Instance.Vehicle.transform.parent.GetComponentsInChildren(part, true).FirstOrDefault());
        Assert.Equal(GameState.WaitingForPlayer, GameManager.Instance.GameState);
    }

    [Fact]
    public void TouchThrottleDrivesTheSportCarAndItsSwitchDoublesItsEngineUntilSwitchedBack()
    {
        Play("level19");
        Vehicle car = GameManager.Instance.Vehicle;
        Program.Pedal(150f, () => true);
        EngineHost.RunSeconds(2f);
        // Two seconds of throttle move the car more than 3 units forward, driving forwards.
        Assert.True(car.transform.position.z > 3f && car.DrivingDirection > 0f);
        Program.Lift();

        Drivetrain engine = car.GetComponent<Drivetrain>();
        CarSportMode sport = car.GetComponent<CarSportMode>();
        // The switch at the top left doubles power from 150 to 300 and torque from 300 to 600, and
        // sets steer time to 0.6.
        Tap(-540f, 250f);
        Assert.Equal(new[] { 300f, 600f, 0.6f }, new[] { engine.maxPower, engine.maxTorque, car.GetComponent<CarController>().steerTime });
        // A second tap restores 150 and 300 and turns sport mode off.
        Tap(-540f, 250f);
        Assert.Equal(new[] { 150f, 300f }, new[] { engine.maxPower, engine.maxTorque });
        Assert.False(sport.sportMode);
    }

    [Fact]
    public void ExhaustFollowsTheEngineAndACrashIntoTheCargoSparksAtTheContactPoint()
    {
        Play("level19");
        Vehicle car = GameManager.Instance.Vehicle;
        ParticleSystem exhaust = car.GetComponentInChildren<ExhaustParticleController>().particle;
        // At idle the emission rate works out to about 3.05.
        Assert.Equal(14f * 1000f / 5500f * 1.2f, exhaust.emissionRate, 2);

        Program.Pedal(150f, () => true);
        EngineHost.RunFrames(2);
        // Two frames of throttle are enough to raise the emission rate above 7.
        Assert.True(exhaust.emissionRate > 7f);
        // Drives for up to 600 frames until some spark particle system on the car is playing.
        for (int i = 0; i < 600 && !car.GetComponentsInChildren<ParticleSystem>().Any(p => p.name.StartsWith("Spark") && p.isPlaying); i++) EngineHost.Frame();
        // Single also checks that exactly one spark is playing.
        ParticleSystem spark = car.GetComponentsInChildren<ParticleSystem>().Single(p => p.isPlaying && p.name.StartsWith("Spark"));
        Assert.Equal("Spark0", spark.name);
        // The spark sits where the car hit the cargo, 13.5 to 15 along z and 1 to 3 up.
        Assert.InRange(spark.transform.position.z, 13.5f, 15f);
        Assert.InRange(spark.transform.position.y, 1f, 3f);
    }

    [Fact]
    public void DemoTestCarsRunOnTheDemoControls()
    {
        Scenes.RegisterAll();
        EngineHost.Start("demo");
        CarTest rig = Object.FindObjectOfType<CarTest>();
        // Full throttle with half steering on the demo's named controls.
        Pedal("Throttle", 1f);
        Pedal("Steer", 0.5f);
        EngineHost.RunSeconds(3f);
        Rigidbody cube = GameObject.Find("CubeCar").GetComponent<Rigidbody>();
        Assert.True(cube.velocity.magnitude > 1f);
        // After three seconds the cube car turns at 1.5 radians a second about its vertical axis.
        Assert.Equal(1.5f, cube.angularVelocity.y, 2);

        Assert.True(rig.currentVelo > 5f);
        // Setting the brake flag on the test rig brings it below 0.5 within three seconds, after
        // at least 0.3 of stopping distance.
        rig.startbreak = true;
        EngineHost.RunSeconds(3f);
        Assert.True(rig.distance > 0.3f && rig.currentVelo < 0.5f);
    }

    [Fact]
    public void BikeRidesOnTheThrottleAndItsRiderFollows()
    {
        Play("level26");
        Vehicle bike = GameManager.Instance.Vehicle;
        Program.Pedal(150f, () => true);
        EngineHost.RunSeconds(3f);
        Assert.True(bike.transform.position.z > 3f);
        Animator rider = Object.FindObjectOfType<BikeBiker>().GetComponent<Animator>();
        // The rider's animator follows the bike: its speed parameter is above 0.5 and its drive
        // flag is on.
        Assert.True(rider.GetFloat("VELO") > 0.5f && rider.GetBool("DRIVE"));
    }

    [Fact]
    public void BoatSailsOnTheThrottleTakesTheSteeringSettingsAndARestartWakesTheSleepingCargo()
    {
        Play("level31");
        Vehicle boat = GameManager.Instance.Vehicle;
        // Both settings are passed on to the boat controller: the sensitivity as given, and manual
        // reverse as auto reverse turned off.
        boat.SteeringSensitivity = 0.5f;
        boat.ManualReverse = true;
        Assert.Equal(0.5f, BoatController.Instance.steerSensivity);
        Assert.False(BoatController.Instance.autoReverse);
        Program.Pedal(150f, () => true);
        EngineHost.RunSeconds(3f);
        // The boat moves forward while staying within 0.01 of height zero.
        Assert.True(boat.transform.position.z > 3f && Mathf.Abs(boat.transform.position.y) < 0.01f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);

        Rigidbody[] crates = Object.FindObjectOfType<AdditionalRigidbodyHelper>().GetComponentsInChildren<Rigidbody>();
        // Puts every cargo body to sleep, so the restart has something to wake.
        foreach (Rigidbody crate in crates) crate.Sleep();
        GameManager.Instance.LoadLevel();
        EngineHost.RunFrames(3);
        // The same body objects are checked after the reload, so the cargo is reset rather than
        // replaced.
        Assert.True(crates.All(b => !b.IsSleeping()));
    }

    [Fact]
    public void TrailerIsTowedBehindTheTruck()
    {
        Play("level25");
        Vehicle truck = GameManager.Instance.Vehicle;
        Trailer trailer = GameManager.Instance.Trailer;
        Vector3 start = trailer.transform.position;
        Program.Pedal(150f, () => true);
        EngineHost.RunSeconds(3f);
        Assert.True(truck.transform.position.z > 3f);
        // The hitch point 3.5 behind the truck and the point 7 ahead of the trailer stay within
        // 0.01 of each other.
        Vector3 hitch = truck.transform.TransformPoint(new Vector3(0f, 0f, -3.5f));
        Assert.Equal(0f, Vector3.Distance(hitch, trailer.transform.TransformPoint(new Vector3(0f, 0f, 7f))), 2);
        // The trailer has moved along z as far as the truck's z position.
        Assert.Equal(truck.transform.position.z, trailer.transform.position.z - start.z, 1);
    }

    [Fact]
    public void MusicFollowsTheSceneOneShotsTakeTheSoundSourcesInTurnAtTheSavedVolumesAndButtonsPlayTheirSound()
    {
        PlayerPrefs.SetFloat("Music", 0.5f);
        PlayerPrefs.SetFloat("Sound", 0.3f);
        Menu();
        AudioSource[] sources = AudioManager.Instance.GetComponents<AudioSource>();
        // Source 0 plays looped music for the scene, at the saved music volume.
        Assert.Equal("menu", sources[0].clip.name);
        Assert.True(sources[0].isPlaying && sources[0].loop);
        Assert.Equal(0.5f, sources[0].volume);

        AudioClip[] clips = Enumerable.Range(0, 4).Select(i => AudioClip.Create("clip" + i, 100, 1, 100, false)).ToArray();
        foreach (AudioClip clip in clips) AudioManager.Instance.Play(clip);
        // Sources 1 to 3 take one-shots in turn and wrap around: clips 0, 1 and 2 fill them, then
        // clip 3 replaces clip 0 on source 1.
        Assert.Equal(new[] { clips[3], clips[1], clips[2] }, sources.Skip(1).Select(s => s.clip));
        // One-shots play at the saved sound volume.
        Assert.Equal(0.3f, sources[1].volume);

        Play("level10");
        sources = AudioManager.Instance.GetComponents<AudioSource>();
        Assert.Equal("game", sources[0].clip.name);
        Tap(-540f, 250f);
        // Tapping the siren switch plays the button sound on one of the effect sources.
        Assert.Contains("button", sources.Skip(1).Select(s => s.clip == null ? null : s.clip.name));
    }

    [Fact]
    public void ButtonSoundPlaysOnPressAndTheDimmerFadesWhileAStorePopupIsOpen()
    {
        StartGame();
        BelsarioDimmer dimmer = Object.FindObjectOfType<BelsarioDimmer>();
        Renderer shade = dimmer.GetComponent<Renderer>();
        // The dimmer is hidden until a popup opens.
        Assert.False(shade.enabled);

        Program.Tap("PlayButton");
        AudioClip next = AudioClip.Create("next", 100, 1, 100, false);
        AudioManager.Instance.Play(next);
        // The play button's sound took source 1, so the next one-shot lands on source 2.
        Assert.Equal(next, AudioManager.Instance.GetComponents<AudioSource>()[2].clip);

        Program.Tap("PoliceCard");
        EngineHost.RunSeconds(0.12f);
        // 0.12 s into the fade, the dimmer's alpha is between 0.1 and 0.4.
        Color half = dimmer.GetComponent<MeshFilter>().sharedMesh.colors[0];
        Assert.True(shade.enabled && half.a > 0.1f && half.a < 0.4f);
        EngineHost.RunSeconds(0.5f);
        // Once the fade ends, the mesh is half-transparent black.
        Assert.Equal(new Color(0f, 0f, 0f, 0.5f), dimmer.GetComponent<MeshFilter>().sharedMesh.colors[3]);

        // The tap closes the store popup, and the dimmer is hidden again a second later.
        Tap(150f, -100f);
        EngineHost.RunSeconds(1f);
        Assert.False(shade.enabled);
    }

    [Fact]
    public void SirenSwitchFlashesThePoliceCarsLightsUntilTheLevelRestarts()
    {
        Play("level10");
        Siren siren = Siren.Instance;
        Tap(-540f, 250f);
        // Switching the siren on sets the light intensity to 0.4 and starts its light and sound.
        Assert.Equal(0.4f, siren.signalLightMat.GetFloat("_Intensity"));
        Assert.True(siren.light.activeSelf && siren.audio.isPlaying);
        EngineHost.RunSeconds(0.1f);
        // A tenth of a second later the flashing colour is almost fully blue.
        Assert.True(siren.signalLightMat.color.b > 0.9f);

        GameManager.Instance.LoadLevel();
        EngineHost.RunFrames(3);
        // Fetched again because the reload brings a new siren instance.
        siren = Siren.Instance;
        Assert.Equal(0f, siren.signalLightMat.GetFloat("_Intensity"));
        Assert.False(siren.light.activeSelf || siren.audio.isPlaying);
        // After the restart the siren is off, with zero intensity and its red colour.
        Assert.Equal(Color.red, siren.signalLightMat.color);
    }

    [Fact]
    public void TheNextMissionInTheCityWithThePoliceCarLoadsTheGameSceneAgainWithItsSirenSwitch()
    {
        Play("level05");
        Assert.Null(GameObject.Find("SirenButton"));

        // Loads the game scene again with the next level named in the settings, as moving on to
        // the next mission would.
        Settings.GameSettings.Instance.levelSettings.LevelName = "level06";
        LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
        EngineHost.RunFrames(5);
        Assert.NotNull(Object.FindObjectOfType<Siren>());
        Assert.NotNull(GameObject.Find("SirenButton"));
    }

    [Fact]
    public void RadarAndMapShowTheTowerAndTheCheckpointUntilItIsDestroyed()
    {
        Play("level46");
        EngineHost.RunFrames(4);
        Transform dot = GameObject.Find("TargetDot(Clone)").transform;
        // The target dot sits at (0, 1, -1) under its parent, and the target pointer at (0, -49,
        // 60) in the world.
        Assert.Equal(new Vector3(0f, 1f, -1f), dot.localPosition);
        Assert.True(dot.GetComponent<Renderer>().enabled);
        Assert.Equal(new Vector3(0f, -49f, 60f), GameObject.Find("TARGETPointer(Clone)").transform.position);

        Assert.NotNull(GameObject.Find("EnemyDot(Clone)"));

        // Destroys the one radar object of type TARGET.
        Object.Destroy(Object.FindObjectsOfType<MRObjectDetectedOnRadar>().Single(o => o.objectType == Radar3DObjectType.TARGET).gameObject);
        EngineHost.RunFrames(2);
        // Only the enemy dot and pointer remain; they are sorted by name so the order is fixed.
        Assert.Equal(new[] { "EnemyDot(Clone)", "ENEMYPointer(Clone)" }, Object.FindObjectsOfType<MRRadarPointer>().Select(p => p.name).OrderBy(n => n));
    }

    [Fact]
    public void StaticPeopleOnTheQuayTakeTheirAnimationFromTheLevelFile()
    {
        Play("level31");
        // The static character's animator mode comes from the level file, here Selling.
        Assert.Equal((int)StaticCharacter.CharacterMode.Selling, Object.FindObjectOfType<StaticCharacter>().GetComponent<Animator>().GetInteger("Mode"));
        StaticHumanAnimatorController human = Object.FindObjectOfType<StaticHumanAnimatorController>();
        Assert.True(human.humanAnimator.GetBool("waving"));
        Assert.False(human.humanAnimator.GetBool("default"));
        // The human on the quay waves rather than standing idle, and is registered with the
        // level's elements.
        Assert.Contains(human, LevelElementManager.Instance.Elements);
    }

    [Fact]
    public void OutOfFocusTheGameRunsAt30FramesAndBackInFocusAt60()
    {
        StartGame();
        EngineHost.ApplicationPause(true);
        // Pausing the application drops the target frame rate to 30.
        Assert.Equal(30, Application.targetFrameRate);
        EngineHost.ApplicationPause(false);
        // After resuming, the target frame rate is 60 again by the next frame.
        EngineHost.Frame();
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void ImageEffectsOfTheDemoCameraRenderThroughTheirMaterialOnlyWhereSupported()
    {
        Scenes.RegisterAll();
        EngineHost.Start("demo");
        ImageEffectBase[] effects = GameObject.Find("SideCamera").GetComponents<ImageEffectBase>();
        EngineHost.Frame();
        // With image effects supported, all five effects on the side camera stay enabled after a
        // frame.
        Assert.Equal(new[] { true, true, true, true, true }, effects.Select(e => e.enabled));
        Assert.Equal(0.25f, Material(effects[0]).GetFloat("_RampOffset"));
        // The angle of the fourth effect is set in radians, 50 degrees converted.
        Assert.Equal(50f * Mathf.Deg2Rad, Material(effects[3]).GetFloat("_Angle"));
        Assert.NotNull(Material(effects[2]));

        // Restarting the demo with image effects unsupported makes every effect on the camera
        // disable itself.
        SystemInfo.supportsImageEffects = false;
        EngineHost.Start("demo");
        effects = GameObject.Find("SideCamera").GetComponents<ImageEffectBase>();
        EngineHost.Frame();
        Assert.All(effects, e => Assert.False(e.enabled));
    }

    static Material Material(ImageEffectBase effect)
    {
        // If the field is renamed, GetField returns null and GetValue throws a
        // NullReferenceException.
        return (Material)typeof(ImageEffectBase).GetField("m_Material", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(effect);
    }
}
