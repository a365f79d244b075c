/*
 * Watches each frame for the Escape key, which Unity reports for the Android back button, and
 * turns it into a configured flow event plus a button-press sound. The services arrive through
 * InjectDependencies, which must run before a back press reaches the optional checks or
 * InvokeEvent. Update passes a press through the disableDuringNufConfig gate, the paused-game and
 * coupon-flow checks, and a puzzle-screen override before InvokeEvent picks the local or global
 * dispatcher.
 */
using Telrotra.Utils.Audio;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Reflection;
using UnityEngine;
using UnityEngine.UI;
namespace Turtles
{
    /// <summary>
    /// Invokes events when the Android back event is triggered on the input
    /// </summary>
    public class AndroidButtonEventWithAudioSender : MonoBehaviour
    {
        private AndroidPausedService androidPausedService;
        private IEventDispatcher communicationChannel;
        private WebdataService webdataService;
        private CouponsService couponsService;
        private GlobalEvents globalEvents;
        /// <summary>
        /// Stored as a path string, which InvokeEvent sends as the AudioAction of a PLAY
        /// AudioEvent; the default equals AudioActions.BUTTON_PRESS.
        /// </summary>
        [ConstantTag(typeof(string), typeof(AudioActions))]
        [SerializeField] private string audioEvent = "GLOBAL/UI/BUTTON_PRESS";
        [SerializeField] private NufConfig disableDuringNufConfig = new NufConfig();

        /// <summary>
        /// Holds a type name: InvokeEvent loads that type and instantiates it by full name to build
        /// the event, so an empty value sends the sound only.
        /// </summary>
        [SerializeField, TypeFilter(typeof(Telrotra.Utils.Flow.FlowEvent))] protected string eventOnClick;
        [SerializeField] private bool global;

        [Header("Specific back event requirments (only assign if needed)")]
        [SerializeField] private bool extraPausedGameCheck;
        [SerializeField] private bool extraCouponAwardFlowCheck;
        [SerializeField] private CouponSnippetPuzzleScreen couponSnippetPuzzleScreen;

        public void InjectDependencies(IEventDispatcher communicationChannel, GlobalEvents globalEvents, WebdataService webdataService, CouponsService couponsService,
            AndroidPausedService androidPausedService)
        {
            this.androidPausedService = androidPausedService;
            this.communicationChannel = communicationChannel;
            this.webdataService = webdataService;
            this.couponsService = couponsService;
            this.globalEvents = globalEvents;
        }

        private void Update()
        {
            if (!disableDuringNufConfig.IsNufActive)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Both extra checks return before any event or sound, so a back press that is
                    // blocked is simply dropped for that frame.
                    if (extraPausedGameCheck && androidPausedService.GameIsPaused)
                    {
                        return;
                    }

                    if (extraCouponAwardFlowCheck && couponsService.CouponAwardFlowHelper.IsRunning)
                    {
                        return;
                    }

                    // When a puzzle screen is assigned it takes over the back press: it closes
                    // only once its animation has completed or the coupon flow sits in PuzzleIdle,
                    // and eventOnClick never fires either way.
                    if (couponSnippetPuzzleScreen)
                    {
                        if (couponSnippetPuzzleScreen.CompletedAnimation ||
                            couponsService.CouponAwardFlowHelper.CurrentState ==
                            CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleIdle)
                        {
                            couponSnippetPuzzleScreen.OnCloseButton();
                        }

                        return;
                    }

                    InvokeEvent(eventOnClick);
                }
            }
        }

        protected void InvokeEvent(string evt)
        {
            IEventDispatcher eventDispatcher = !@global ? communicationChannel : (IEventDispatcher) globalEvents;
            if (eventDispatcher != null)
            {
                if (!string.IsNullOrEmpty(evt))
                {
                    eventDispatcher.Invoke(evt.LoadType(), (IEvent) Telrotra.Utils.Reflection.Reflect.Instantiate(evt.LoadType().FullName));
                }
                globalEvents.Invoke(new AudioEvent(AudioCommands.PLAY, audioEvent, this.gameObject));
            }
        }
    }
}
