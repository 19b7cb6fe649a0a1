/*
 * Plays game music and sound effects through the AudioSource components on this GameObject and
 * handles pausing audio. Source 0 loops music and ignores listener volume, so MusicVolume alone
 * controls it. The other sources take effects in turn, and their loudness follows SoundVolume,
 * which is stored in AudioListener.volume. Clips are loaded from Resources by path and cached.
 * Pausing fades the listener volume to zero in real time before pausing the listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{

    float defaultSoundVolume = 1f;

    public float pauseFadeTime = 0.5f;
    float soundVolume;
    float musicVolume;
    /// <summary>
    /// Index 0 plays in the menu scene; index 1 plays in any other scene.
    /// </summary>
    string[] music = new string[] { "Audio/Music/menu", "Audio/Music/game" };

    bool isPausing;
    bool isPaused;
    bool pause;

    private AudioSource[] sources;
    /// <summary>
    /// Next effect source; it starts at 1 because source 0 holds the music.
    /// </summary>
    private int last = 1;

    /// <summary>
    /// Clip cache keyed by Resources path, filled on first use.
    /// </summary>
    private Dictionary<string, AudioClip> resources = new Dictionary<string, AudioClip>();

    private Dictionary<Sound, string> resourcePaths = new Dictionary<Sound, string>
    {
        { Sound.EngineStart,   "Audio/Sound/Car/engine-start" },
        { Sound.EngineStop,    "Audio/Sound/Car/engine-stop" },
        { Sound.Button,        "Audio/Sound/GUI/button" },
        { Sound.Vroom,         "Audio/Sound/GUI/vroom" },
        { Sound.Fail,          "Audio/Sound/GUI/fail" },
        { Sound.Highscore,     "Audio/Sound/GUI/highscore" },
        { Sound.Lowscore,      "Audio/Sound/GUI/score" },
        { Sound.Star1,         "Audio/Sound/GUI/star1" },
        { Sound.Star2,         "Audio/Sound/GUI/star2" },
        { Sound.Star3,         "Audio/Sound/GUI/star3" },
        { Sound.Star4,         "Audio/Sound/GUI/star4" },
        { Sound.Unlock,        "Audio/Sound/GUI/unlock" },
        { Sound.Bong,          "Audio/Sound/GUI/bong" },
        { Sound.Proximity,     "Audio/Sound/HUD/proximityBeep" },
        { Sound.MineExplode,   "Audio/Sound/Mine/explosion" },
    };

    public float SoundVolume
    {
        get
        {
            return soundVolume;
        }

        // Clamped to 0..1 and written to the listener, so every non-music source follows it. A
        // value of 0 makes every Play overload return early.
        set
        {
            AudioListener.volume = Mathf.Clamp01(value);
            soundVolume = AudioListener.volume;
        }
    }

    public float MusicVolume
    {
        get
        {
            return musicVolume;
        }

        set
        {
            musicVolume = value;
            UpdateMusicVolume();
        }
    }

    public bool Pause
    {
        get
        {
            return pause;
        }

        // Pausing with sound on starts the fade coroutine; with sound off it pauses at once.
        // Further true values while pausing or paused are ignored. Unpausing cancels any fade and
        // restores the listener volume that the fade lowered.
        set
        {
            if (value && !isPaused && !isPausing)
            {
                isPaused = true;
                if (SoundVolume > 0f)
                {
                    isPausing = true;
                    StartCoroutine("PauseAudio");
                }
                else
                {
                    pause = true;
                    AudioListener.pause = true;
                }
            }
            else if (!value)
            {
                if (isPausing)
                {
                    StopCoroutine("PauseAudio");
                    isPausing = false;
                }
                AudioListener.volume = SoundVolume;
                AudioListener.pause = value;
                isPaused = false;
                pause = false;
            }
        }
    }

    private static AudioManager instance;
    /// <summary>
    /// Found lazily with FindObjectOfType and cached; it is null if no AudioManager is in the
    /// scene.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
            }
            return instance;
        }
    }

    void Awake()
    {
        AudioListener.pause = false;
        LoadPrefs();
        // Component order sets the roles: the first source plays music and the rest play effects.
        sources = GetComponents<AudioSource>();

        // Moves to the camera's position now, or on CameraLoaded if the camera is not ready yet.
        if (PlacementManager.Instance.Cam != null)
        {
            transform.position = PlacementManager.Instance.Cam.transform.position;
        }
        else
        {
            PlacementManager.Instance.CameraLoaded += HandleCameraLoaded;
        }
        sources[0].ignoreListenerVolume = true;
    }
    void Start()
    {
        StartMusic();
    }
    void OnDestroy()
    {
        PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
    }
    private void HandleCameraLoaded()
    {
        // Unsubscribes itself, so this runs only once.
        PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
        transform.position = PlacementManager.Instance.Cam.transform.position;
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so the fade advances even when time scale is zero. Each frame
    /// lerps from the current volume by a growing fraction, so the volume falls faster than
    /// linearly and reaches 0 at pauseFadeTime.
    /// </summary>
    IEnumerator PauseAudio()
    {
        float startTime = Time.realtimeSinceStartup;
        float currentTime = 0f;

        while (currentTime < pauseFadeTime)
        {
            currentTime = Time.realtimeSinceStartup - startTime;
            AudioListener.volume = Mathf.Lerp(AudioListener.volume, 0f, currentTime / pauseFadeTime);
            yield return null;
        }
        AudioListener.volume = 0f;
        AudioListener.pause = true;
        yield return null;
        AudioListener.pause = true;
        // Volume is restored while the listener stays paused, so sources set to ignore listener
        // pause still play at SoundVolume.
        AudioListener.volume = SoundVolume;
        pause = true;
        isPausing = false;
        isPaused = true;
    }

    /// <summary>
    /// Skips the fade: cancels any running fade and pauses the listener with its volume restored.
    /// </summary>
    public void PauseImmediate()
    {
        if (isPausing)
        {
            StopCoroutine("PauseAudio");
            isPausing = false;
        }
        pause = true;
        AudioListener.pause = true;
        AudioListener.volume = SoundVolume;
    }

    public void ChangeVolume(PrefNames pref, float value)
    {
        switch (pref)
        {
            case PrefNames.Music:
                MusicVolume = value;
                break;
            case PrefNames.Sound:
                SoundVolume = value;
                break;
            default:
                break;
        }
    }

    void UpdateMusicVolume()
    {
        sources[0].volume = MusicVolume;
    }

    void StartMusic()
    {
        if (UnitySceneManager.CurrentSceneName == UnitySceneManager.MenuSceneName)
        {
            PlayMusic(music[0]);
        }
        else
        {
            PlayMusic(music[1]);
        }
    }

    void LoadPrefs()
    {
        // Missing prefs default to full volume.
        soundVolume = PluginAgents.RemotePrefsAgent.GetFloat(PrefNames.Sound.ToString(), (int)defaultSoundVolume);
        musicVolume = PluginAgents.RemotePrefsAgent.GetFloat(PrefNames.Music.ToString(), (int)defaultSoundVolume);
    }

    public void PlayOneShot(Sound sound)
    {
        if (SoundVolume == 0f)
        {
            return;
        }
        // Unlike Play(Sound), an unmapped Sound throws here because the dictionary lookup is not
        // guarded.
        LoadAudioResource(resourcePaths[sound]);
        sources[last].volume = SoundVolume;
        sources[last].clip = resources[resourcePaths[sound]];
        Play(sources[last]);
        ChangeSourceIndex();
    }

    public void Play(Sound sound)
    {
        // Defaults ignorePause to true, so these sounds play while the listener is paused.
        Play(sound, true);
    }

    public void Play(Sound sound, bool ignorePause)
    {
        string path;
        if (resourcePaths.TryGetValue(sound, out path))
        {
            Play(resourcePaths[sound], ignorePause);
        }
    }

    void Play(string resourcePath, bool ignorePause)
    {
        if (!resources.ContainsKey(resourcePath))
        {
            resources[resourcePath] = Resources.Load(resourcePath) as AudioClip;
        }
        Play(resources[resourcePath], ignorePause);
    }

    public void Play(AudioClip clip)
    {
        Play(clip, true);
    }

    public void Play(AudioClip clip, bool ignorePause)
    {
        if (SoundVolume == 0f)
        {
            return;
        }
        sources[last].volume = SoundVolume;
        sources[last].clip = clip;
        Play(sources[last], ignorePause);
        ChangeSourceIndex();
    }

    public void Play(AudioSource source)
    {
        Play(source, true);
    }

    public void Play(AudioSource source, bool ignorePause)
    {
        if (SoundVolume == 0f)
        {
            return;
        }
        source.ignoreListenerPause = ignorePause;
        source.Play();
    }

    /// <summary>
    /// Cycles last through 1..Length-1, skipping the music source: with three sources, 1 goes to 2
    /// and 2 goes back to 1. This needs at least two sources.
    /// </summary>
    void ChangeSourceIndex()
    {
        last = last % (sources.Length - 1) + 1;
    }

    void PlayMusic(string path)
    {
        // Loads the clip uncached on every call and loops it on source 0.
        sources[0].clip = Resources.Load(path) as AudioClip;
        sources[0].volume = MusicVolume;
        sources[0].loop = true;
        sources[0].Play();
    }

    void StopMusic()
    {
        sources[0].Stop();
    }

    void LoadAudioResource(string resourcePath)
    {
        if (!resources.ContainsKey(resourcePath))
        {
            resources[resourcePath] = Resources.Load(resourcePath) as AudioClip;
        }
    }
}
