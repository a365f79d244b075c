using Telrotra.Utils.Events;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.UI
{
    /// <summary>
    /// Sends an event when a button is clicked. This class can be inherited to send less generic messages through the Event system.
    /// </summary>
    public class ButtonEventSender : MonoBehaviour, IInputToggler
    {
        [SerializeField]
        private Button button;
        
        [SerializeField]
        [TypeFilter(typeof(FlowEvent))]
        protected string eventOnClick;

        [SerializeField]
        private bool global;

        private IEventDispatcher communicationChannel;
        
        /// <summary>
        /// Add listener for button event, and get global communication channel.
        /// </summary>
        protected void Awake()
        {
            // No listener without a button. EnableInput and DisableInput still need the button
            // assigned.
            if (button != null)
            {
                button.onClick.AddListener(OnEvent);
            }

            // Without global, the channel must come from InjectDependencies. An injected channel
            // replaces the global one, whichever call runs last.
            if (global)
            {
                communicationChannel = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            }
        }

        /// <summary>
        /// Sets the input on the UI's button component to be active or to be inactive by setting its <see cref="Button.interactable"/> property to be TRUE.
        /// </summary>
        public void EnableInput()
        {
            button.interactable = true;
        }

        /// <summary>
        /// Sets the input on the UI's button component to be inactive or to be active by setting its <see cref="Button.interactable"/> property to be FALSE.
        /// </summary>
        public void DisableInput()
        {
            button.interactable = false;
        }

        /// <summary>
        /// Inject a communication channel.
        /// </summary>
        /// <param name="communicationChannel"></param>
        public void InjectDependencies(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        /// <summary>
        /// Invoke event on button click.
        /// Virtual so that you can create custom behaviours and events. 
        /// </summary>
        protected virtual void OnEvent()
        {
            InvokeEvent(eventOnClick);
        }

        /// <summary>
        /// Instantiates an event and invokes it through the <see cref="communicationChannel"/>. If its <see cref="communicationChannel"/> is null it will do nothing.
        /// </summary>
        /// <param name="evt"></param>
        protected void InvokeEvent(string evt)
        {
            // With no channel, a click is silently ignored.
            if (communicationChannel != null)
            {
                communicationChannel.Invoke(evt.LoadType(), (IEvent)Reflect.Instantiate(evt.LoadType().FullName));
            }
        }
    }
}
