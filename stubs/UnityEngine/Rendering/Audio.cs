// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: playback state only, timed by the frame loop's unscaled clock; no sound.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Seconds; 0 for a blank clip.</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }

        internal static void Reset()
        {
            volume = 1f;
            pause = false;
        }
    }

    /// <summary>
    /// Play starts the clip; isPlaying stays true until Stop, or until the clip's length has passed (at the pitch) unless
    /// it loops. A blank clip (length 0) counts as playing only in the frame it was started.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;      // unscaled time at which the clip started
        float oneShotStartedAt = -1f;
        float oneShotUntil = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }

        static float Now { get { return Time.unscaledTime; } }

        float Length { get { return clip != null ? clip.length : 0f; } }
        float Rate { get { return Mathf.Abs(pitch) > 1e-6f ? Mathf.Abs(pitch) : 1e-6f; } }

        public bool isPlaying
        {
            get
            {
                bool oneShot = oneShotStartedAt >= 0f && (Now == oneShotStartedAt || Now < oneShotUntil);
                if (playing && clip != null && !loop && Now != startedAt && (Now - startedAt) * Rate >= Length) playing = false;
                return (playing && clip != null) || oneShot;
            }
        }

        /// <summary>The playback position in seconds.</summary>
        public float time
        {
            get
            {
                if (!isPlaying || !playing || Length <= 0f) return 0f;
                float t = (Now - startedAt) * Rate;
                return loop ? t % Length : Mathf.Min(t, Length);
            }
            set
            {
                startedAt = Now - Mathf.Max(0f, value) / Rate;
            }
        }

        public void Play()
        {
            playing = true;
            startedAt = Now;
        }

        public void Stop()
        {
            playing = false;
            oneShotStartedAt = -1f;
            oneShotUntil = -1f;
        }

        /// <summary>Plays the clip over whatever this source plays; it does not change clip.</summary>
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotStartedAt = Now;
            oneShotUntil = Mathf.Max(oneShotUntil, Now + clip.length / Rate);
        }
    }
}
