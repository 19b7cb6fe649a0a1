using System.Collections.Generic;
using System.Linq;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using UnityEngine;
using Xunit;

/// <summary>The other vehicles, music and sounds, the siren, the menu dimmer, particles, radar and map, static people and image effects.</summary>
public class VehicleAudioEffectsTests : FreshGame
{
    /// <summary>Sets the named input control, as its pedal or pad would.</summary>
    public static void Pedal(string name, float value)
    {
        Object.FindObjectsOfType<InputControll>().First(c => c.name == name).Value = value;
    }

    [Fact]
    public void TouchThrottleDrivesTheCarAndSportModeDoublesItsEngineUntilSwitchedBack()
    {
        Scenes.StartLevel(() => { }, Scenes.SportCar);
        EngineHost.RunFrames(2);
        Vehicle car = GameManager.Instance.Vehicle;
        Pedal("Throttle", 1f);
        EngineHost.RunSeconds(2f);
        Assert.True(car.transform.position.z > 3f && car.DrivingDirection > 0f);

        Drivetrain engine = car.GetComponent<Drivetrain>();
        CarSportMode sport = car.GetComponent<CarSportMode>();
        sport.ChangeMode();
        Assert.Equal(new[] { 300f, 600f, 0.6f }, new[] { engine.maxPower, engine.maxTorque, car.GetComponent<CarController>().steerTime });
        sport.ChangeMode();
        Assert.Equal(new[] { 150f, 300f }, new[] { engine.maxPower, engine.maxTorque });
        Assert.False(sport.sportMode);
    }

    [Fact]
    public void ExhaustFollowsTheEngineAndACrashSparksAtTheContactPoint()
    {
        Scenes.StartLevel(Scenes.Wall, Scenes.SportCar);
        EngineHost.RunFrames(2);
        Vehicle car = GameManager.Instance.Vehicle;
        ParticleSystem exhaust = car.GetComponentInChildren<ExhaustParticleController>().particle;
        Assert.Equal(14f * 1000f / 5500f * 1.2f, exhaust.emissionRate, 2);

        Pedal("Throttle", 1f);
        EngineHost.RunFrames(2);
        Assert.True(exhaust.emissionRate > 7f);
        for (int i = 0; i < 600 && !car.GetComponentsInChildren<ParticleSystem>().Any(p => p.name.StartsWith("Spark") && p.isPlaying); i++) EngineHost.Frame();
        ParticleSystem spark = car.GetComponentsInChildren<ParticleSystem>().Single(p => p.isPlaying && p.name.StartsWith("Spark"));
        Assert.Equal("Spark0", spark.name);
        Assert.InRange(spark.transform.position.z, 13.5f, 15f);
        Assert.InRange(spark.transform.position.y, 1.5f, 3f);
    }

    [Fact]
    public void TestCarsAndTheBikeRunOnPlayerInput()
    {
        CarTest rig = Scenes.StartGuiScene(Scenes.TestVehicles);
        Pedal("Throttle", 1f);
        Pedal("Steer", 0.5f);
        Input.SetAxis("Vertical", 1f);
        EngineHost.RunSeconds(3f);
        Rigidbody cube = GameObject.Find("CubeCar").GetComponent<Rigidbody>();
        Assert.True(cube.velocity.magnitude > 1f);
        Assert.Equal(1.5f, cube.angularVelocity.y, 2);
        Animator rider = Object.FindObjectOfType<BikeBiker>().GetComponent<Animator>();
        Assert.True(rider.GetFloat("VELO") > 0.5f && rider.GetBool("DRIVE"));

        Assert.True(rig.currentVelo > 5f);
        rig.startbreak = true;
        EngineHost.RunSeconds(3f);
        Assert.True(rig.distance > 0.3f && rig.currentVelo < 0.5f);
    }

    [Fact]
    public void BoatTakesTheSteeringSettingsAndLoadingTheLevelWakesSleepingBodies()
    {
        AdditionalRigidbodyHelper cargo = null;
        Scenes.StartLevel(() => cargo = Scenes.SleepingCargo(), Scenes.BoatVehicle);
        Assert.True(cargo.GetComponentsInChildren<Rigidbody>().All(b => b.IsSleeping()));
        EngineHost.RunFrames(3);
        Assert.True(cargo.GetComponentsInChildren<Rigidbody>().All(b => !b.IsSleeping()));

        Vehicle boat = GameManager.Instance.Vehicle;
        boat.SteeringSensitivity = 0.5f;
        boat.ManualReverse = true;
        Assert.Equal(0.5f, BoatController.Instance.steerSensivity);
        Assert.True(BoatController.Instance.autoReverse);
    }

    [Fact]
    public void MusicFollowsTheSceneAndOneShotsTakeTheSoundSourcesInTurnAtTheSavedVolumes()
    {
        PlayerPrefs.SetFloat("Music", 0.5f);
        PlayerPrefs.SetFloat("Sound", 0.3f);
        EngineHost.RegisterScene("menu", () => Scenes.Audio());
        EngineHost.RegisterScene("game", () => Scenes.Audio());
        EngineHost.Start("menu");
        AudioSource[] sources = AudioManager.Instance.GetComponents<AudioSource>();
        Assert.Equal("menu", sources[0].clip.name);
        Assert.True(sources[0].isPlaying && sources[0].loop);
        Assert.Equal(0.5f, sources[0].volume);

        AudioClip[] clips = Enumerable.Range(0, 4).Select(i => AudioClip.Create("clip" + i, 100, 1, 100, false)).ToArray();
        foreach (AudioClip clip in clips) AudioManager.Instance.Play(clip);
        Assert.Equal(new[] { clips[3], clips[1], clips[2] }, sources.Skip(1).Select(s => s.clip));
        Assert.Equal(0.3f, sources[1].volume);

        Application.LoadLevel("game");
        EngineHost.RunFrames(2);
        Assert.Equal("game", AudioManager.Instance.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void ButtonSoundPlaysOnPressAndTheDimmerFadesWhileItsMenuIsOpen()
    {
        BelsarioDimmer dimmer = Scenes.StartGuiScene(Scenes.DimmerAndButton);
        Renderer shade = dimmer.GetComponent<Renderer>();
        Assert.False(shade.enabled);

        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(640f, 360f) });
        EngineHost.Frame();
        AudioClip next = AudioClip.Create("next", 100, 1, 100, false);
        AudioManager.Instance.Play(next);
        Assert.Equal(next, AudioManager.Instance.GetComponents<AudioSource>()[2].clip);

        MenuManager.Instance.OpenMenu("Settings", false);
        EngineHost.RunSeconds(0.25f);
        Color half = dimmer.GetComponent<MeshFilter>().sharedMesh.colors[0];
        Assert.True(shade.enabled && half.a > 0.1f && half.a < 0.4f);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(new Color(0f, 0f, 0f, 0.5f), dimmer.GetComponent<MeshFilter>().sharedMesh.colors[3]);

        MenuManager.Instance.CloseMenu("Settings", false);
        EngineHost.RunSeconds(1f);
        Assert.False(shade.enabled);
    }

    [Fact]
    public void SirenSwitchFlashesTheLightsUntilTheLevelRestarts()
    {
        Siren siren = null;
        Scenes.StartLevel(() => siren = Scenes.SirenAndSwitch());
        EngineHost.RunFrames(2);
        Tap(300f, 300f);
        Assert.Equal(0.4f, siren.signalLightMat.GetFloat("_Intensity"));
        Assert.True(siren.light.activeSelf && siren.audio.isPlaying);
        EngineHost.RunSeconds(0.1f);
        Assert.True(siren.signalLightMat.color.b > 0.9f);

        GameManager.Instance.LoadLevel();
        EngineHost.RunFrames(3);
        Assert.Equal(0f, siren.signalLightMat.GetFloat("_Intensity"));
        Assert.False(siren.light.activeSelf || siren.audio.isPlaying);
        Assert.Equal(Color.red, siren.signalLightMat.color);
    }

    [Fact]
    public void RadarAndMapShowATargetUntilItIsDestroyed()
    {
        MRObjectDetectedOnRadar target = null;
        Scenes.StartLevel(() => target = Scenes.RadarAndMap());
        EngineHost.RunFrames(4);
        Transform dot = GameObject.Find("TargetDot(Clone)").transform;
        Assert.Equal(new Vector3(0.6f, 0.8f, -1f), dot.localPosition);
        Assert.True(dot.GetComponent<Renderer>().enabled);
        Assert.Equal(new Vector3(30f, -49f, 40f), GameObject.Find("TARGETPointer(Clone)").transform.position);

        Object.Destroy(target.gameObject);
        EngineHost.RunFrames(2);
        Assert.Empty(Object.FindObjectsOfType<MRRadarPointer>());
    }

    [Fact]
    public void StaticPeopleTakeTheirAnimationFromTheLevelParameters()
    {
        StaticHumanAnimatorController human = Scenes.StartGuiScene(Scenes.StaticPeople);
        Assert.Equal((int)StaticCharacter.CharacterMode.Selling, Object.FindObjectOfType<StaticCharacter>().GetComponent<Animator>().GetInteger("Mode"));

        human.ElementSerializable = new LevelElementSerializable
        {
            TransformValue = new TransformValue(Vector3.zero, Quaternion.identity, Vector3.one),
            ElementParameters = new Dictionary<object, object> { { "animationType", (int)humanAnimationType.waving } }
        };
        Assert.True(human.humanAnimator.GetBool("waving"));
        Assert.Contains(human, LevelElementManager.Instance.Elements);
    }

    [Fact]
    public void ImageEffectsRenderThroughTheirMaterialOnlyWhereSupported()
    {
        ImageEffectBase[] effects = Scenes.StartGuiScene(Scenes.ImageEffectsCamera);
        EngineHost.Frame();
        Assert.Equal(new[] { true, true, true, true, true, false }, effects.Select(e => e.enabled));
        Assert.Equal(0.25f, Material(effects[0]).GetFloat("_RampOffset"));
        Assert.Equal(50f * Mathf.Deg2Rad, Material(effects[3]).GetFloat("_Angle"));
        Assert.NotNull(Material(effects[2]));

        SystemInfo.supportsImageEffects = false;
        effects = Scenes.StartGuiScene(Scenes.ImageEffectsCamera);
        EngineHost.Frame();
        Assert.All(effects, e => Assert.False(e.enabled));
    }

    static Material Material(ImageEffectBase effect)
    {
        return (Material)typeof(ImageEffectBase).GetField("m_Material", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(effect);
    }
}
