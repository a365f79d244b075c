// Stand-in of the Unity engine (UnityEngine.ParticleSystem): particles are not simulated. The system keeps its
// settings and a playing flag, which drops once its duration has passed unless it loops; emitted particles are
// not kept, so it always holds none.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        sealed class Settings
        {
            public float duration = 5f;
            public bool loop = true;
            public float startLifetime = 5f;
        }

        /// <summary>Writes through to its system, as Unity's module structs do.</summary>
        public struct MainModule
        {
            readonly Settings settings;

            internal MainModule(ParticleSystem system) { settings = system.settings; }

            public float duration { get => settings.duration; set => settings.duration = value; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public uint randomSeed { get; set; }
        }

        readonly Settings settings = new Settings();
        bool playing;
        bool paused;
        float startTime;

        public MainModule main => new MainModule(this);
        public int particleCount => 0;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (!paused) startTime = Time.time;
            playing = true;
            paused = false;
            if (withChildren) foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>()) if (child != this) child.Play(false);
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            playing = false;
            paused = false;
            if (withChildren) foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>()) if (child != this) child.Stop(false);
        }

        public void Clear() { }
        public void Emit(int count) { }
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
    }
}
