/*
 * Emits a set number of particles spread evenly over the particle system's main duration, and in
 * every LateUpdate pulls each live particle toward a target transform along an attraction curve.
 * StartManually is called by Start when manageSelf is set, and by other code otherwise. It places
 * the particle system at this object's screen position and starts UpdateRoutine on the
 * CoroutineService, with this component as the context. LateUpdate keeps two tables keyed by
 * particle seed that trade roles each frame. A particle seen last frame but not this one counts as
 * arrived, and once all have arrived the routine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.Services;

namespace Turtles
{
    public class ParticlesLerpTowards : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem particleSys = null;
        [SerializeField]
        private Transform target = null;
        [SerializeField]
        private AnimationCurve normalisedAttraction = null;

        /// <summary>
        /// StartManually overwrites this; it sizes the particle buffer and is the count that
        /// arrivals are compared against.
        /// </summary>
        [SerializeField]
        private int totalParticleCount = 0;
        private int spawnedParticles = 0;

        private ParticleSystem.Particle[] particles = null;

        //these 2 dictionaries are pretty huge becasue of the huge volume of particles being spawned.
        //we find the distance at the beginning for each particle and store it in the dictionary.
        //bool is used as the key to store the current and previous particle informtion in the dictionary.
        //once particle informtion has been stored in the dictionary,
        //we switch the auxillary dictionary to store current information for the next frame.
        private Dictionary<bool, Dictionary<uint, float>> particleInfo = null;

        [Tooltip("Set to false if you want manage this object through code.")][SerializeField]
        private bool manageSelf = true;

        [SerializeField]
        private bool destroySelf = true;

        private float runningTime = 0.0f;
        /// <summary>
        /// Holds the random seeds of particles that have vanished; a seed counts only once.
        /// </summary>
        private HashSet<uint> triggeredParticles = new HashSet<uint>() { };

        /// <summary>
        /// Set by StopImmidiately and never cleared, so every later StartManually call returns at
        /// once.
        /// </summary>
        private bool ShouldHaveStopped;

        public int TotalParticleCount { get => totalParticleCount; }
        public int TriggeredParticleCount { get => triggeredParticles.Count; }

        public float NormalisedProgress { get => (float)triggeredParticles.Count / totalParticleCount; }

        public bool AllParticlesHaveArrived { get => triggeredParticles.Count == totalParticleCount; }

        /// <summary>
        /// StartManually dereferences this, so it must be assigned before that call, including the
        /// call Start makes when manageSelf is true.
        /// </summary>
        public Camera ScreenSpaceCamera { get; set; }

        private CoroutineService coroutineService;

        public void Start()
        {
            if (manageSelf)
            {
                StartManually(totalParticleCount);
            }
        }

        public void OnDestroy()
        {
            if (coroutineService != null)
            {
                coroutineService.StopContext(this);
            }
        }

        public void StopImmidiately()
        {
            particleSys.Stop();
            particleSys.Clear();

            ShouldHaveStopped = true;

            if (coroutineService != null)
            {
                coroutineService.StopContext(this);
            }
        }

        public void StartManually(int particleCount, Camera worldSpaceCamera = null)
        {
            if (ShouldHaveStopped) return;

            totalParticleCount = particleCount;
            particles = new ParticleSystem.Particle[totalParticleCount];

            particleInfo = new Dictionary<bool, Dictionary<uint, float>>
            {
                { false, new Dictionary<uint, float>() },
                { true, new Dictionary<uint, float>() }
            };

            Vector3 screenPos;
            // Without a camera argument, the screen position comes from the SnackPartyService
            // player-camera conversion.
            if (!worldSpaceCamera)
            {
                SnackPartyService snackPartyService = GlobalServiceLocator.Instance.Get<SnackPartyService>();
                screenPos = snackPartyService.WorldToScreenSpaceWithPlayerCamera(transform.position);
            }
            else
            {
                screenPos = worldSpaceCamera.WorldToScreenPoint(transform.position);
            }

            // The screen point is mapped back to world space through ScreenSpaceCamera, with z
            // fixed at -0.5.
            var worldPos = ScreenSpaceCamera.ScreenToWorldPoint(screenPos);
            worldPos.z = -0.5f;

            particleSys.transform.position = worldPos;

            coroutineService = GlobalServiceLocator.Instance.Get<CoroutineService>();
            coroutineService.StartCoroutine(UpdateRoutine(), this, "ParticleLerpTowardsRoutine");
        }

        public IEnumerator UpdateRoutine()
        {
            // With a count of zero the loop ends at once, because zero triggered equals zero
            // total.
            while (!AllParticlesHaveArrived)
            {
                if (spawnedParticles < totalParticleCount)
                {
                    // Emits are spaced by duration / totalParticleCount, and at most one fires per
                    // frame. With a duration of 2 and 4 particles, they fire once runningTime
                    // exceeds 0, 0.5, 1.0 and 1.5. Because the test is strict, none fires on the
                    // first frame while runningTime is still 0.
                    if (runningTime > ((particleSys.main.duration / totalParticleCount) * spawnedParticles))
                    {
                        particleSys.Emit(1);
                        ++spawnedParticles;
                    }
                }

                runningTime += Time.deltaTime;

                yield return null;
            }
        }

        private void LateUpdate()
        {
            // Does nothing until StartManually has created the tables.
            if (particleInfo == null) return;

            // The buffer holds totalParticleCount entries, so at most that many particles are
            // read.
            int count = particleSys.GetParticles(particles);

            //move current particle information into previous particle information
            foreach (var info in particleInfo[false])
            {
                particleInfo[true][info.Key] = info.Value;
            }

            particleInfo[false].Clear();

            //for every new and existing particle, lerp towards the target.
            for (int i = 0; i < count; ++i)
            {
                float distance;
                // The attraction factor is computed on the first frame a seed appears, then
                // carried forward unchanged.
                if (particleInfo[true].TryGetValue(particles[i].randomSeed, out distance))
                {
                    particleInfo[false].Add(particles[i].randomSeed, distance) ;
                }
                else
                {
                    var toTarget = target.position - particles[i].position;

                    // The factor is distance over speed, scaled by 30 times the frame time. For
                    // example, distance 6, speed 3 and deltaTime 1/60 give 2 * 0.5 = 1.
                    particleInfo[false].Add(particles[i].randomSeed, toTarget.magnitude / particles[i].velocity.magnitude * (30.0f * Time.deltaTime));
                }

                // Removing the seed leaves only the particles not seen this frame in the previous
                // table.
                particleInfo[true].Remove(particles[i].randomSeed);

                // For example, 0.5 s remaining of a 2 s lifetime gives 0.75.
                float normalisedLifeTime = 1.0f - (particles[i].remainingLifetime / particles[i].startLifetime);

                // Vector3.Lerp clamps its factor to 0..1, so a product of 1 or more puts the
                // particle right on the target.
                particles[i].position = Vector3.Lerp(
                    particles[i].position,
                    target.position,
                    normalisedAttraction.Evaluate(normalisedLifeTime) * particleInfo[false][particles[i].randomSeed]
                );
            }

            particleSys.SetParticles(particles, count);

            //Add finished particles to particles that have arrived/
            foreach (var info in particleInfo[true])
            {
                // Seeds still in the previous table belong to particles gone since last frame, so
                // they are recorded as arrived.
                triggeredParticles.Add(info.Key);
            }

            if (AllParticlesHaveArrived && destroySelf)
            {
                DestroyImmediate(gameObject);
                DestroyImmediate(this);
            }

        }

        /// <summary>
        /// Moves the shared target transform, so every particle heads for the new position from the
        /// next LateUpdate on.
        /// </summary>
        public void SetWorldTargetPosition(Vector3 position)
        {
            if (target != null)
            {
                target.position = position;
            }
        }
    }
}
