/*
 * Drives an Animator in and out of view through one bool parameter and reports when each move
 * finishes through callbacks. StartAction sets the bool true and StopAction sets it false, and
 * each queues its callback under "moveIn" or "moveOut". The BiomechanicStateHandler's enter and
 * exit events then re-check the idle states. Once an idle state is reached with no slide in
 * progress, the matching queue is invoked. Disabling or destroying the component flushes both
 * queues. The animator can be switched off while idle and is switched back on by the next request.
 */
using System;
using System.Collections;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Animations;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Logging;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.Flow
{
    [RequireComponent(typeof(Animator))]
    public class AnimatorTransitionable : MonoBehaviour, IStateActionInteractor
    {
        [Tooltip("The name of the bool parameter on the animator controller that will be toggled to indicate if it should move in or out.")]
        [SerializeField] private string showParameter = "show";

        [Tooltip("If still transitioning in when needing to transition out, should the in transition be interruped? Also vice-versa, interrupting out when it should go in again.")]
        [SerializeField] private bool interruptTransitions = true;

        [Tooltip("When idle in / idle out the animator will be disabled. This is an optimization for UI canvasses which will otherwise rebuild every frame.")]
        [SerializeField] private bool disableAnimatorDuringIdle = true;

        [SerializeField] private Animator animatorComponent = default;
        [SerializeField] private BiomechanicStateHandler biomechanicsHandler = default;

        /// <summary>
        /// Completion callbacks waiting for a transition, keyed by "moveIn" or "moveOut"; only
        /// PlayAnimation adds to it.
        /// </summary>
        private CallbackManager<string, Action> transitionCallbacks = new CallbackManager<string, Action>(false);
        /// <summary>
        /// Set in OnDestroy so that later StartAction or StopAction calls complete at once instead
        /// of animating.
        /// </summary>
        private bool destroyed;

        public bool IsMovedIn => biomechanicsHandler != null && biomechanicsHandler.IsInState("UIIdleIn") && !IsTransitioning;
        public bool IsMovedOut => biomechanicsHandler != null && biomechanicsHandler.IsInState("UIIdleOut") && !IsTransitioning;
        /// <summary>
        /// True while a slide state is active, or when both idle states are reported at the same
        /// time; always false without a handler.
        /// </summary>
        public bool IsTransitioning => (biomechanicsHandler != null && (biomechanicsHandler.IsInState("UISlideIn") || biomechanicsHandler.IsInState("UISlideOut") || biomechanicsHandler.IsInState("UIIdleIn") && biomechanicsHandler.IsInState("UIIdleOut")));
        /// <summary>
        /// The hash is recomputed from showParameter on every access, so it follows any change to
        /// the field.
        /// </summary>
        protected int parameterHash { get { return Animator.StringToHash(showParameter); } }

        protected void Awake()
        {
            if (animatorComponent == null)
            {
                animatorComponent = GetComponent<Animator>();

                if (animatorComponent.HasParameter("interruptTransitions"))
                {
                    animatorComponent.SetBool("interruptTransitions", interruptTransitions);
                }
            }

            if (biomechanicsHandler == null)
            {
                biomechanicsHandler = GetComponent<BiomechanicStateHandler>();

                if (biomechanicsHandler == null)
                {
                    if (animatorComponent != null && animatorComponent.runtimeAnimatorController != null)
                    {
                        // A handler is added only when the animator has a controller; otherwise
                        // the check below disables this component.
                        biomechanicsHandler = gameObject.AddComponent<BiomechanicStateHandler>();
                    }
                }
            }

            // Without an animator, controller or handler the component disables itself and
            // subscribes to no state events; StartAction and StopAction then see enabled false and
            // run their callback immediately.
            if (animatorComponent == null || animatorComponent.runtimeAnimatorController == null || biomechanicsHandler == null)
            {
                enabled = false;
                return;
            }

            biomechanicsHandler.BiomechanicStateEnteredEvent += OnBiomechanicStateEnteredEvent;
            biomechanicsHandler.BiomechanicStateExitedEvent += OnBiomechanicStateExitedEvent;
        }

        protected void OnEnable()
        {
            if (animatorComponent != null)
            {
                // Evaluating the animator with a zero time step on enable applies its current
                // parameters right away rather than on the next frame.
                animatorComponent.Update(0);
            }
        }

        protected virtual void OnDestroy()
        {
            destroyed = true;
            if (biomechanicsHandler != null)
            {
                biomechanicsHandler.BiomechanicStateEnteredEvent -= OnBiomechanicStateEnteredEvent;
                biomechanicsHandler.BiomechanicStateExitedEvent -= OnBiomechanicStateExitedEvent;
            }

            // Flushes pending completions so callers waiting on a transition still get their
            // callback when the object goes away.
            transitionCallbacks.InvokeForKey("moveIn", InvokeCallback, true);
            transitionCallbacks.InvokeForKey("moveOut", InvokeCallback, true);
        }

        protected void OnDisable()
        {
            // Same flush on disable: a transition cut short by deactivation counts as finished.
            transitionCallbacks.InvokeForKey("moveIn", InvokeCallback, true);
            transitionCallbacks.InvokeForKey("moveOut", InvokeCallback, true);
        }

        public void StartAction(Action onCompleteCallback)
        {
            // Already idle in, inactive, disabled or destroyed: the callback fires synchronously
            // and no animation is queued.
            if (!enabled || destroyed || !gameObject.activeInHierarchy || IsMovedIn)
            {
                onCompleteCallback();
                return;
            }

            PlayAnimation(true, onCompleteCallback);
        }

        public void StopAction(Action onCompleteCallback)
        {
            if (!enabled || destroyed || !gameObject.activeInHierarchy || IsMovedOut)
            {
                onCompleteCallback();
                return;
            }

            PlayAnimation(false, onCompleteCallback);
        }

        private void OnBiomechanicStateExitedEvent(string state)
        {
            EvaluateTransitions();
        }

        private void OnBiomechanicStateEnteredEvent(string state)
        {
            EvaluateTransitions();
        }

        private void EvaluateTransitions()
        {
            if (IsMovedIn) // go to idle in
            {
                // The animator is switched off only if the show bool is still true, meaning no
                // move out has been requested since; otherwise it keeps running to play that
                // request.
                if (disableAnimatorDuringIdle && animatorComponent.GetBool(parameterHash))
                {
                    animatorComponent.enabled = false;
                }

                transitionCallbacks.InvokeForKey("moveIn", InvokeCallback, true);
            }

            if (IsMovedOut) // go to idle out
            {
                if (disableAnimatorDuringIdle && !animatorComponent.GetBool(parameterHash))
                {
                    animatorComponent.enabled = false;
                }

                // Unlike moveIn, the moveOut callbacks are not run immediately but one frame
                // later.
                StartCoroutine(DelayedInvoke("moveOut", 1));
            }
        }

        private IEnumerator DelayedInvoke(string key, int frames)
        {
            // With frames set to 1, the loop yields once, so the callbacks run on the next frame.
            while (frames > 0)
            {
                yield return null;
                frames--;
            }

            transitionCallbacks.InvokeForKey(key, InvokeCallback, true);
        }

        private void InvokeCallback(Action callback)
        {
            callback();
        }

        private void PlayAnimation(bool moveIn, Action onCompleteCallback)
        {
            if (animatorComponent == null)
            {
                LogUtil.Error(LogChannels.UI, this, "Skipping " + (moveIn ? "move in" : "move out") + " transition on " + gameObject.transform.GetFullHierarchyName() + " because the animator component is null.");
                onCompleteCallback();
                return;
            }

            // Re-enables the animator in case EvaluateTransitions switched it off while idle; a
            // disabled Animator would not play the change to the bool.
            animatorComponent.enabled = true;
            // The callback waits here until EvaluateTransitions sees the matching idle state.
            transitionCallbacks.AddCallback(moveIn ? "moveIn" : "moveOut", onCompleteCallback);
            animatorComponent.SetBool(parameterHash, moveIn);
        }
    }
}
