// Stand-in of the Unity engine (UnityEngine.ParticleSystem): particles are not moved or drawn. The system keeps its
// settings, a playing flag and the particles it emits: each starts where the system is, with the start speed along
// its forward axis, a random seed and the start lifetime, which the engine's frames count down in scaled time until
// the particle is dropped.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        sealed class Settings
        {
            public float duration = 5f;
            public bool loop = true;
            public float startLifetime = 5f;
            public float startSpeed = 5f;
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

        /// <summary>The systems holding particles, whose lifetimes the engine's frames count down.</summary>
        static readonly List<ParticleSystem> living = new List<ParticleSystem>();
        static readonly System.Random seeds = new System.Random();

        readonly Settings settings = new Settings();
        readonly List<Particle> particles = new List<Particle>();
        bool playing;
        bool paused;
        float startTime;

        public MainModule main => new MainModule(this);
        public int particleCount => particles.Count;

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

        public void Clear()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>()) system.particles.Clear();
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                particles.Add(new Particle
                {
                    position = transform.position,
                    velocity = transform.forward * settings.startSpeed,
                    randomSeed = (uint)seeds.Next(),
                    startLifetime = settings.startLifetime,
                    remainingLifetime = settings.startLifetime
                });
            KeepCounting();
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            this.particles.AddRange(new ArraySegment<Particle>(particles, 0, size));
            KeepCounting();
        }

        void KeepCounting()
        {
            if (particles.Count > 0 && !living.Contains(this)) living.Add(this);
        }

        /// <summary>A frame of the active systems: each particle's lifetime runs down by the frame's scaled time, and ended ones are dropped.</summary>
        internal static void CountDownLifetimes(float deltaTime)
        {
            foreach (ParticleSystem system in living.ToArray())
            {
                if (system.isDestroyed || system.particles.Count == 0)
                {
                    living.Remove(system);
                    continue;
                }
                if (!system.gameObject.activeInHierarchy) continue;
                for (int i = system.particles.Count - 1; i >= 0; i--)
                {
                    Particle particle = system.particles[i];
                    particle.remainingLifetime -= deltaTime;
                    if (particle.remainingLifetime > 0f) system.particles[i] = particle;
                    else system.particles.RemoveAt(i);
                }
            }
        }
    }
}
