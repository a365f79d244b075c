/*
 * Drives a spawned animation effect. On Start it sets a lifetime deadline, optionally emits a
 * particle burst and optionally posts an audio event. Update destroys the GameObject on the first
 * frame in which both the lifetime check and the particle check report done. The three helpers are
 * serialized nested objects configured in the inspector.
 */
using UnityEngine;

using Telrotra.Utils.Services;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;

namespace Turtles.AnimActionSystem {
    /// <summary>
    /// Prefab to be used through the AnimationActionLibrary.
    /// Spawn-types are 'ChildOfBone' and 'Isolated'.
    /// </summary>
    public class AnimationActionPrefab : MonoBehaviour {
        [SerializeField] LifeTimeCheck lifeTimeCheck;
        [SerializeField] ParticleCheck particleCheck;
        [SerializeField] PlayAudio playAudio;

        public void Start () {
            // The deadline is taken from Time.time at Start, so the lifetime counts from the first
            // frame the prefab is active.
            this.lifeTimeCheck.StartCheck();

            this.particleCheck.Perform();
            this.playAudio.Perform();
        }

        public void Update () {
            // These functions need to return true before destroying the game-object.
            if (this.lifeTimeCheck.IsDone && this.particleCheck.IsDone) {
                Destroy(this.gameObject);
            }
        }

        #region Internals
        interface ICheck {
            bool IsDone { get; }
        }

        interface IPerformable {
            void Perform ();
        }

        [System.Serializable]
        class LifeTimeCheck : ICheck {
            [SerializeField] bool use;
            [SerializeField] float length;

            /// <summary>
            /// Absolute deadline: spawned at Time.time 10 with length 2, this is 12, and IsDone
            /// turns true once the time passes 12.
            /// </summary>
            float timestamp;

            public void StartCheck () {
                timestamp = Time.time + length;
            }

            public bool IsDone {
                get {
                    // When disabled, the lifetime never delays destruction, so only the particle
                    // check decides.
                    if (!use) return true;

                    return Time.time > timestamp;
                }
            }
        }

        [System.Serializable]
        class ParticleCheck : ICheck, IPerformable {
            [SerializeField] bool waitForParticles;
            [SerializeField] ParticleSystem particleSystem;
            [SerializeField] int burstCount;

            public bool IsDone {
                get {
                    if (!waitForParticles) return true;
                    // A missing particle system is treated as finished rather than blocking
                    // destruction.
                    if (!particleSystem) return true;

                    // Polled every frame, so the object stays alive until the last live particle
                    // has died.
                    return particleSystem.particleCount == 0;
                }
            }

            public void Perform () {
                // A burst is emitted only when waiting is enabled, a system is assigned and the
                // count is positive.
                if (particleSystem && waitForParticles && burstCount > 0) {
                    particleSystem.Emit(burstCount);
                }
            }
        }

        [System.Serializable]
        class PlayAudio : IPerformable {
            [SerializeField] bool use;
            [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))] string audioAction;

            public void Perform () {
                // Posts a "PLAY" AudioEvent carrying the chosen audio action through the
                // GlobalEvents service.
                if (use) {
                    // Post audio event
                    GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new AudioEvent("PLAY", audioAction));
                }
            }
        }
        #endregion
    }
}
