using System;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Volume envelope of a sound, as a factor of its volume: silent for Delay seconds, rising to
    /// full over Attack, full for Hold, falling to the Sustain level over Decay, and staying there
    /// until the sound is stopped, when it falls to silence over Release. The default envelope is
    /// flat: full volume at once, cut at once.
    /// </summary>
    [Serializable]
    public class DAHDSR
    {
        [SerializeField] private float delay;
        [SerializeField] private float attack;
        [SerializeField] private float hold;
        [SerializeField] private float decay;
        [SerializeField, Range(0, 1)] private float sustain = 1f;
        [SerializeField] private float release;

        public float Delay => delay;
        public float Release => release;

        public DAHDSR() { }

        public DAHDSR(float delay, float attack, float hold, float decay, float sustain, float release)
        {
            this.delay = Mathf.Max(0f, delay);
            this.attack = Mathf.Max(0f, attack);
            this.hold = Mathf.Max(0f, hold);
            this.decay = Mathf.Max(0f, decay);
            this.sustain = Mathf.Clamp01(sustain);
            this.release = Mathf.Max(0f, release);
        }

        /// <summary>
        /// The volume factor (0..1) a given number of seconds after the sound was asked to play,
        /// while it has not been stopped.
        /// </summary>
        public float Evaluate(float time)
        {
            if (time < delay)
            {
                return 0f;
            }
            time -= delay;

            if (time < attack)
            {
                return time / attack;
            }
            time -= attack;

            if (time < hold)
            {
                return 1f;
            }
            time -= hold;

            if (time < decay)
            {
                return Mathf.Lerp(1f, sustain, time / decay);
            }
            return sustain;
        }

        /// <summary>
        /// The volume factor a given number of seconds after a stop that found the sound at
        /// levelAtRelease, over a release lasting releaseTime seconds.
        /// </summary>
        public static float EvaluateRelease(float levelAtRelease, float time, float releaseTime)
        {
            if (releaseTime <= 0f || time >= releaseTime)
            {
                return 0f;
            }
            return levelAtRelease * (1f - time / releaseTime);
        }
    }
}
