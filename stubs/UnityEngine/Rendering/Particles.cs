// Stand-in for UnityEngine.ParticleSystem and the legacy ParticleEmitter: play state and start settings only; no particles.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public float emissionRate { get; set; } = 10f;
        public Color startColor { get; set; } = Color.white;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        /// <summary>Removes the emitted particles; there are none.</summary>
        public void Clear() { }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
    }
}
