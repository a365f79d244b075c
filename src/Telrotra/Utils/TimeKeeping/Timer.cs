namespace Telrotra.Utils.TimeKeeping
{
    /// <summary>
    /// Measures time from its creation against a duration, on Time.time or, when unscaled, on
    /// Time.unscaledTime. As a bool it is true while it runs: <c>while (timer) { ...; yield return null; }</c>.
    /// </summary>
    public struct Timer
    {
        private readonly float startTime;
        private readonly float duration;
        private readonly bool unscaled;

        public Timer(float duration) : this(duration, false)
        {
        }

        public Timer(float duration, bool unscaled)
        {
            this.duration = duration;
            this.unscaled = unscaled;
            startTime = unscaled ? UnityEngine.Time.unscaledTime : UnityEngine.Time.time;
        }

        /// <summary>
        /// Seconds since creation; keeps growing after the duration has passed.
        /// </summary>
        public float time => (unscaled ? UnityEngine.Time.unscaledTime : UnityEngine.Time.time) - startTime;

        /// <summary>
        /// time / duration, clamped to 0..1; a duration of 0 or less is complete at once.
        /// </summary>
        public float progress => duration > 0f ? UnityEngine.Mathf.Clamp01(time / duration) : 1f;

        public bool expired => time >= duration;

        public static implicit operator bool(Timer timer)
        {
            return !timer.expired;
        }
    }
}
