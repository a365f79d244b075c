/*
 * Forwards a UI Button click to a flow event, a button sound and an optional analytics action.
 * Awake hooks OnEvent onto the button, and disableDuringNufConfig hides the button while it is
 * active, rechecked every frame when ShouldCheckInUpdate is set. InjectDependencies supplies the
 * dispatchers that InvokeEvent needs.
 */
using UnityEngine.EventSystems;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Attributes;

namespace Turtles
{
    /// <summary>
    /// Invokes events when the attached button is pressed (actually, on pointer up).
    /// </summary>
    public class ButtonEventWithAudioSender : MonoBehaviour
    {

        [SerializeField] private Button button;
        [SerializeField, TypeFilter(typeof(Telrotra.Utils.Flow.FlowEvent))] protected string eventOnClick;
        [SerializeField] private bool global;
        [ConstantTag(typeof(string), typeof(AudioActions))]
        [SerializeField] private string audioEvent = "GLOBAL/UI/BUTTON_PRESS";
        [SerializeField] private NufConfig disableDuringNufConfig = new NufConfig();

        /// <summary>
        /// When non-empty, this is passed to Analytics.TrackAction on each invocation, whether or
        /// not a dispatcher was available.
        /// </summary>
        [SerializeField] private string analyticsActionDefine;

        private IEventDispatcher communicationChannel;
        private GlobalEvents globalEvents;

        public void InjectDependencies(IEventDispatcher communicationChannel, GlobalEvents globalEvents)
        {
            this.communicationChannel = communicationChannel;
            this.globalEvents = globalEvents;
        }

        protected void Awake()
        {
            if (disableDuringNufConfig.IsNufActive)
            {
                button.gameObject.SetActive(false);
            }

            if (button != null)
            {
                button.onClick.AddListener(OnEvent);
            }
        }

        protected void Update()
        {
            if (disableDuringNufConfig.ShouldCheckInUpdate)
            {
                // Runs every frame, so the button reappears as soon as IsNufActive turns false.
                button.gameObject.SetActive(!disableDuringNufConfig.IsNufActive);
            }
        }

        /// <summary>
        /// Virtual so that subclasses can replace what a click sends; ForceActivate goes through it
        /// too.
        /// </summary>
        protected virtual void OnEvent()
        {
            InvokeEvent(eventOnClick);
        }

        protected void InvokeEvent(string evt)
        {
            // The global flag picks the dispatcher for the flow event, but the sound always goes
            // through globalEvents, and only when the chosen dispatcher is non-null.
            IEventDispatcher eventDispatcher = !@global ? communicationChannel : (IEventDispatcher) globalEvents;
            if (eventDispatcher != null)
            {
                if (!string.IsNullOrEmpty(evt))
                {
                    // Builds a fresh event instance from the type name on every click.
                    eventDispatcher.Invoke(evt.LoadType(), (IEvent) Telrotra.Utils.Reflection.Reflect.Instantiate(evt.LoadType().FullName));
                }
                globalEvents.Invoke(new AudioEvent(AudioCommands.PLAY, audioEvent, this.gameObject));
            }

            if (!string.IsNullOrEmpty(analyticsActionDefine))
            {
                Analytics.TrackAction(analyticsActionDefine);
            }
        }

        //There may be some niche use cases where you need to skip the nuf check on a button click
        public void ForceActivate()
        {
            OnEvent();
        }
    }
}
