/*
 * Reacts to the Escape key, and optionally to the application losing focus, by either dispatching
 * a configured flow event or pushing a popup state machine as a new layer. InjectDependencies must
 * supply the dispatcher, layer activator and callback service before the state starts. The start
 * hook subscribes to the focus event when pauseOnFocusLost is set, and the stop hook removes that
 * subscription. A key press spans two updates: the key-down sets pressed, and a later update that
 * passes the gate performs the action. While a popup pushed here is open, both paths stay blocked
 * until that layer's deactivation event clears isOpened.
 */
using UnityEngine;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Events;
using System;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Logging;
using Telrotra.Utils.AssetHandling;

namespace Telrotra.Utils.DefaultActions
{
	public class BackButtonNavigationAction : StateAction, IInputToggler
	{
        public enum Behaviour { Event, PopupLayer }

        [SerializeField]
        Behaviour behaviour = Behaviour.Event;

        [SerializeField]
        [TypeFilter(typeof(FlowEvent))]
        private string eventToSend;

        [SerializeField]
        [GuidResource(typeof(StateMachineData))]
        private string popupCanvas;

		[SerializeField]
		private bool forceInteractive;

		[SerializeField]
		private bool pauseOnFocusLost;

		protected ILayerActivator layerActivator;
		protected IEventDispatcher dispatcher;

        /// <summary>
        /// Set only through EnableInput and DisableInput. It starts false, so Escape is ignored
        /// until EnableInput is called unless forceInteractive is set.
        /// </summary>
        public bool IsInteractive
		{
			get;
			private set;
		}

		public bool Disabled
		{
			get;
			protected set;
		}

		private bool pressed;
        private bool isOpened;
        private UnityCallbackService unityCallbackService;
        
		public void InjectDependencies(IEventDispatcher dispatcher, ILayerActivator layerActivator,  UnityCallbackService unityCallbackService)
		{
			this.layerActivator = layerActivator;
			this.dispatcher = dispatcher;
			this.unityCallbackService = unityCallbackService;
		}

		protected override void OnStateStarted()
		{
			base.OnStateStarted();

			if (pauseOnFocusLost == true)
			{
				// Removing before adding keeps a restarted state from subscribing the handler
				// twice; removing a handler that was never added does nothing.
				unityCallbackService.ApplicationFocusEvent -= UnityCallbackService_OnApplicationFocusEvent;
				unityCallbackService.ApplicationFocusEvent += UnityCallbackService_OnApplicationFocusEvent;
			}
		}

		protected override void OnStateStopped()
		{
			base.OnStateStopped();

			if (pauseOnFocusLost == true)
			{
				unityCallbackService.ApplicationFocusEvent -= UnityCallbackService_OnApplicationFocusEvent;
			}
		}

		protected override void OnStateUpdate()
		{
            // The return comes before the key check, so Escape presses made while gated are not
            // recorded, but a pressed flag that is already set survives and is acted on once the
            // gate opens.
            if (Disabled == true || (IsInteractive == false && forceInteractive == false) || isOpened) {
                return;
            }

			// pressed is tested before the key is read, so the action runs on an update after the
			// key-down, not in the same one.
			if (pressed == true)
            {
                
				if (behaviour == Behaviour.PopupLayer) {
                    isOpened = true;
                    var layer = layerActivator.PushStateMachine(popupCanvas.LoadGUIDIfAvailable<StateMachineData>()); 
                    // Clearing isOpened when the pushed layer deactivates reopens both the key
                    // path and the focus path.
                    layer.LayerDeactivatedEvent += delegate (ILayerActivator x, bool y) { isOpened = false; };
				} else if (behaviour == Behaviour.Event) {
                    // The event type is resolved from the stored name, and a new instance is
                    // created by that type's full name.
                    dispatcher.Invoke(eventToSend.LoadType(), (IEvent)Reflect.Instantiate(eventToSend.LoadType().FullName));
				}
				
				pressed = false;
			}

            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) == true)
            {
                pressed = true;
            }
        }

		public void EnableInput()
        {
			IsInteractive = true;
        }

		public void DisableInput()
        {
			IsInteractive = false;
		}

		private void UnityCallbackService_OnApplicationFocusEvent(bool focusState)
		{
			// Regaining focus does nothing. Nothing happens while disabled or while a popup pushed
			// here is open. This path does not check IsInteractive.
			if (focusState == false && Disabled == false && isOpened == false)
			{
				performAction();
			}
		}

		private void performAction()
		{
			// The focus path does nothing in the Unity Editor, so losing focus there never opens
			// the popup or sends the event.
			if (Application.isEditor)
			{
				return;
			}

			if (behaviour == Behaviour.PopupLayer)
			{
				isOpened = true;
                var layer = layerActivator.PushStateMachine(popupCanvas.LoadGUID<StateMachineData>());
                layer.LayerDeactivatedEvent += delegate (ILayerActivator x, bool y) { isOpened = false; };
			}
           else if (behaviour == Behaviour.Event)
			{
				dispatcher.Invoke(Type.GetType(eventToSend), Reflect.Instantiate(eventToSend.ToString()));
			}
		}
	}
}
