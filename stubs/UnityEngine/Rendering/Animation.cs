// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and WrapMode: legacy animation play state by clip name, timed by Time.time; nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds; 0 for a blank clip.</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    /// <summary>The play state of one clip of an Animation. Its time runs with Time.time times speed while enabled.</summary>
    public sealed class AnimationState
    {
        float timeField;        // time at sinceTime
        float sinceTime;        // Time.time when timeField was taken
        float startedAt = -1f;  // Time.time of the last Play
        float speedField = 1f;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            Owner = owner;
            this.clip = clip;
            this.name = name;
        }

        internal Animation Owner;
        internal bool Playing;

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float weight { get; set; } = 1f;

        public WrapMode wrapMode { get; set; }

        public bool enabled
        {
            get { Owner.Refresh(); return Playing; }
            set { if (value) Start(); else Playing = false; }
        }

        public float speed
        {
            get { return speedField; }
            set
            {
                timeField = RawTime;
                sinceTime = Time.time;
                speedField = value;
            }
        }

        public float time
        {
            get { Owner.Refresh(); return RawTime; }
            set
            {
                timeField = value;
                sinceTime = Time.time;
            }
        }

        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }

        internal float RawTime { get { return Playing ? timeField + (Time.time - sinceTime) * speedField : timeField; } }

        internal bool Loops
        {
            get
            {
                WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : (clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : Owner.wrapMode);
                return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever;
            }
        }

        internal void Start() { Start(Time.time); }

        internal void Start(float at)
        {
            Playing = true;
            timeField = speedField >= 0f ? 0f : length;
            sinceTime = at;
            startedAt = at;
        }

        /// <summary>Stops a state that has run past its clip; returns the Time.time at which it ended, or -1.</summary>
        internal float Finish()
        {
            if (!Playing || Loops || Time.time == startedAt) return -1f;
            float t = RawTime;
            float l = length;
            bool done = speedField >= 0f ? t >= l : t <= 0f;
            if (!done) return -1f;
            float over = speedField != 0f ? Mathf.Abs((speedField >= 0f ? t - l : t) / speedField) : 0f;
            Playing = false;
            timeField = 0f;
            return Time.time - over;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        // Clips are kept in lists (Instantiate copies them); the play states are per object and built on demand.
        List<AnimationClip> clips = new List<AnimationClip>();
        List<string> clipNames = new List<string>();
        [NonSerialized] List<AnimationState> states;
        [NonSerialized] List<string> queue = new List<string>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        List<AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new List<AnimationState>();
                    for (int i = 0; i < clips.Count; i++) states.Add(new AnimationState(this, clips[i], clipNames[i]));
                }
                return states;
            }
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in States)
            {
                if (s.name == name) return s;
            }
            return null;
        }

        public AnimationState this[string name] { get { return Find(name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null || newName == null) return;
            List<AnimationState> current = States;
            int i = clipNames.IndexOf(newName);
            if (i >= 0)
            {
                clips[i] = clip;
                current.Remove(Find(newName));
            }
            else
            {
                clips.Add(clip);
                clipNames.Add(newName);
            }
            current.Add(new AnimationState(this, clip, newName));
            if (this.clip == null) this.clip = clip;
        }

        public AnimationClip GetClip(string name)
        {
            int i = clipNames.IndexOf(name);
            return i >= 0 ? clips[i] : null;
        }

        /// <summary>Ends the states that ran past their clips and starts queued ones in their place.</summary>
        internal void Refresh()
        {
            float endedAt = -1f;
            foreach (AnimationState s in States) endedAt = Mathf.Max(endedAt, s.Finish());
            while (queue.Count > 0 && !AnyPlaying())
            {
                AnimationState next = Find(queue[0]);
                queue.RemoveAt(0);
                if (next == null) continue;
                next.Start(endedAt >= 0f ? endedAt : Time.time);
                endedAt = next.Finish();
            }
        }

        bool AnyPlaying()
        {
            foreach (AnimationState s in States)
            {
                if (s.Playing) return true;
            }
            return false;
        }

        public bool isPlaying { get { Refresh(); return AnyPlaying(); } }

        public bool IsPlaying(string name)
        {
            Refresh();
            AnimationState s = Find(name);
            return s != null && s.Playing;
        }

        /// <summary>Plays the default clip; false when there is none.</summary>
        public bool Play() { return clip != null && Play(DefaultName()); }

        /// <summary>Plays the named clip from its start, stopping the others; false when there is no such clip.</summary>
        public bool Play(string animation)
        {
            AnimationState s = Find(animation);
            if (s == null) return false;
            queue.Clear();
            foreach (AnimationState other in States) other.Playing = false;
            s.Start();
            return true;
        }

        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        /// <summary>Plays the named clip after the ones playing now have ended (or at once when none plays).</summary>
        public AnimationState PlayQueued(string animation)
        {
            AnimationState s = Find(animation);
            if (s == null) return null;
            if (!isPlaying)
            {
                Play(animation);
                return s;
            }
            this.queue.Add(animation);
            return s;
        }

        public void Stop()
        {
            queue.Clear();
            foreach (AnimationState s in States)
            {
                s.Playing = false;
                s.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s == null) return;
            s.Playing = false;
            s.time = 0f;
        }

        /// <summary>Would apply the current pose; there is none.</summary>
        public void Sample() { }

        string DefaultName()
        {
            int i = clips.IndexOf(clip);
            return i >= 0 ? clipNames[i] : clip.name;
        }

        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }
    }
}
