/*
 * Drives the level clock UI from SnackPartyService's elapsed time every frame. The fill shrinks,
 * its colour follows the gradient, and the pointer turns once over the level. Below a threshold it
 * starts a ticking sound and enables the pulsing animator, just once. InjectDependencies must run
 * before the first Update and before destruction, since both use the services; it subscribes to
 * time-up and pause events, and OnDestroy removes those handlers and stops the ticking.
 */
using Telrotra.Utils.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
    public class SnackPartyTimerComponent : MonoBehaviour
    {
        [SerializeField] private Image fillImage;
        [SerializeField] private Image clockPointer;
        [SerializeField] private Animator timeAlmostUp;
        [SerializeField] private Gradient timerGradient;
        
        [SerializeField] private float secondsLeftWhenRedPulsing = 10F;

        private SnackPartyService snackPartyService;
        private GlobalEvents globalEvents;
        /// <summary>
        /// Set once the warning starts and never reset here, so each instance warns only once.
        /// </summary>
        private bool pulsingTriggered;

        public void InjectDependencies(SnackPartyService snackPartyService, GlobalEvents globalEvents)
        {
            this.snackPartyService = snackPartyService;
            this.globalEvents = globalEvents;

            snackPartyService.TimeIsUpEvent += OnTimeIsUpEvent;

            globalEvents.Subscribe<PausedEvent>(OnPausedEvent);
            globalEvents.Subscribe<NotPausedEvent>(OnUnpausedEvent);
        }

        public void Update()
        {
            UpdateClock();
        }

        public void OnDestroy()
        {
            snackPartyService.TimeIsUpEvent -= OnTimeIsUpEvent;

            globalEvents.Unsubscribe<PausedEvent>(OnPausedEvent);
            globalEvents.Unsubscribe<NotPausedEvent>(OnUnpausedEvent);

            globalEvents.Invoke(new AudioEvent("STOP", "SNACKPARTY/UI/TIMER_TICKING", gameObject));
        }

        private void UpdateClock()
        {
            // Fraction of the level elapsed, e.g. 30 of 120 seconds gives 0.25: fill 0.75 and the
            // pointer at -90 degrees.
            var levelTimeWeight = snackPartyService.LevelTimePassed / snackPartyService.Level.Duration;
            fillImage.fillAmount = 1F - levelTimeWeight;
            fillImage.color = timerGradient.Evaluate(levelTimeWeight);

            // The clamp holds the pointer at a full turn if elapsed time exceeds the duration.
            clockPointer.rectTransform.rotation = Quaternion.Euler(0, 0, Mathf.Clamp(-levelTimeWeight * 360, -360, 0));

            var timeRemaining = snackPartyService.Level.Duration - snackPartyService.LevelTimePassed;
            if (timeRemaining < secondsLeftWhenRedPulsing && !pulsingTriggered)
            {
                globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/UI/TIMER_TICKING", gameObject));

                // The animator is kept disabled until now, so enabling it starts the pulse.
                timeAlmostUp.enabled = true;
                pulsingTriggered = true;
            }
        }

        private void OnTimeIsUpEvent()
        {
            globalEvents.Invoke(new AudioEvent("STOP", "SNACKPARTY/UI/TIMER_TICKING", gameObject));
            globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/UI/TIMER_FINISHED", gameObject));
        }

        /// <summary>
        /// Pause and unpause only suspend the ticking sound, so it resumes where it was rather than
        /// restarting.
        /// </summary>
        private void OnPausedEvent(PausedEvent pausedEvent)
        {
            globalEvents.Invoke(new AudioEvent("PAUSE", "SNACKPARTY/UI/TIMER_TICKING", gameObject));
        }

        private void OnUnpausedEvent(NotPausedEvent notPausedEvent)
        {
            globalEvents.Invoke(new AudioEvent("UNPAUSE", "SNACKPARTY/UI/TIMER_TICKING", gameObject));
        }
    }
}
