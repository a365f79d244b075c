/*
 * While its state runs, listens for PausedEvent, NotPausedEvent and application focus changes. A
 * pause adds a pause time modifier and pushes the configured pause state machine as a layer.
 * Resuming, or the state stopping normally or immediately, removes the modifier and deactivates
 * that layer if still active. Any focus change raises PausedEvent unless a pause layer is active,
 * so both gaining and losing focus pause.
 */
using System;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;
using UnityEngine;

namespace Turtles
{
    public class PausableStateAction : StateAction
    {
        /// <summary>
        /// Guid of the state machine asset pushed as the pause layer.
        /// </summary>
        [SerializeField, GuidResource(typeof(StateMachineData))]
        private string pauseStateMachine = null;

        private TimeManagerService timeManagerService;
        private GlobalEvents globalEvents;
        private ILayerActivator activator; 
        /// <summary>
        /// Layer from the last pause push; null until the first pause, and still set after
        /// deactivation, so IsActive decides whether it is live.
        /// </summary>
        private ILayerActivator pauseLayer;
        private UnityCallbackService unityCallbackService;

        public void InjectDependencies(GlobalEvents globalEvents, TimeManagerService timeManagerService, ILayerActivator activator, UnityCallbackService unityCallbackService)
        {
            this.activator = activator;
            this.globalEvents = globalEvents;
            this.timeManagerService = timeManagerService;
            this.unityCallbackService = unityCallbackService;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            globalEvents.Subscribe<PausedEvent>(OnPausedEvent);
            globalEvents.Subscribe<NotPausedEvent>(OnNotPausedEvent);

            unityCallbackService.ApplicationFocusEvent += OnApplicationFocusEvent;
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            Unsubscribe();
            RemovePause();
        }

        protected override void OnStateStoppingImmediately()
        {
            base.OnStateStoppingImmediately();
            Unsubscribe();
            RemovePause();

        }

        private void Unsubscribe()
        {
            globalEvents.Unsubscribe<PausedEvent>(OnPausedEvent);
            globalEvents.Unsubscribe<NotPausedEvent>(OnNotPausedEvent);
            unityCallbackService.ApplicationFocusEvent -= OnApplicationFocusEvent;
        }

        /// <summary>
        /// Each PausedEvent pushes a new layer and overwrites pauseLayer.
        /// </summary>
        private void OnPausedEvent(PausedEvent obj)
        {
            timeManagerService.AddPauseTimeModifier(this);

            var canvas = pauseStateMachine.LoadGUIDIfAvailable<StateMachineData>();
            pauseLayer = activator.PushStateMachine(canvas, false, true, null, null);
        }

        private void OnNotPausedEvent(NotPausedEvent obj)
        {
            RemovePause();
        }

        /// <summary>
        /// Called on resume and on both stop paths; deactivation is skipped when there is no layer
        /// or it is already inactive.
        /// </summary>
        private void RemovePause()
        {
            timeManagerService.RemoveTimeModifier(this);

            if (pauseLayer != null && pauseLayer.IsActive)
            {
                pauseLayer.Deactivate(false);
            }
        }

        private void OnApplicationFocusEvent(bool focussed)
        {
            // The IsActive check keeps repeated focus changes from stacking pause layers.
            if (pauseLayer == null || !pauseLayer.IsActive)
            {
                globalEvents.Invoke(new PausedEvent());
            }
        }
    }
}
