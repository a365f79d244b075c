using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.TimeKeeping
{
    /// <summary>
    /// Pauses game time while at least one pause modifier is registered: Time.timeScale is 0
    /// from the first one added, and gets back the value it had then when the last one is
    /// removed. Each modifier is keyed by its owner, so adding the same key twice counts once.
    /// Disposing the service (with its locator) lifts every pause, so a new locator's service
    /// does not start on halted time.
    /// </summary>
    public class TimeManagerService : IService, IDisposable
    {
        private readonly HashSet<object> pauseModifiers = new HashSet<object>();
        private float timeScaleBeforePause = 1f;

        public bool Paused => pauseModifiers.Count > 0;

        public void AddPauseTimeModifier(object key)
        {
            bool wasPaused = Paused;
            if (!pauseModifiers.Add(key) || wasPaused) return;

            timeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0f;
        }

        /// <summary>
        /// A key that was never added is ignored.
        /// </summary>
        public void RemoveTimeModifier(object key)
        {
            if (!pauseModifiers.Remove(key) || Paused) return;

            Time.timeScale = timeScaleBeforePause;
        }

        public void Dispose()
        {
            if (!Paused) return;

            pauseModifiers.Clear();
            Time.timeScale = timeScaleBeforePause;
        }
    }
}
