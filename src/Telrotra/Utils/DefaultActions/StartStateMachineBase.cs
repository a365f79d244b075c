/*
 * Pushes a child state machine through the injected layer activator when the state starts. It
 * holds the start callback until the pushed layer is started, and on stop it deactivates that
 * layer and holds the stop callback until the layer's LayerDeactivatedEvent. Each callback is kept
 * in a field and cleared after it is called, so it fires at most once. The skip flags release a
 * callback right away instead.
 */
using System;
using UnityEngine;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;

namespace Telrotra.Utils.DefaultActions
{
	public abstract class StartStateMachineBase : StateAction
	{
		[SerializeField]
		private bool deactivateImmediatelyOnTransition = false;

		[Tooltip("Can the state continue while this is not done starting the pushed state machine and transitioning it in?")]
		[SerializeField]
		private bool skipIntroWait = false;
		[Tooltip("Can the state continue while this is not done stopping the pushed state machine and transitioning it out?")]
		[SerializeField]
		private bool skipOutroWait = false;
		
		public virtual bool UsePrivateCommunicationChannel { get { return true; } }

		protected IEventDispatcher communicationChannel = null;

		private ILayerActivator activator = null;

		private ILayerActivator startedActivator = null;

		private Action onStartCompleteCallback = null;
		private Action onStopCompleteCallback = null;

		public void InjectDependencies(ILayerActivator activator, IEventDispatcher communicationChannel)
		{
			this.activator = activator;
			this.communicationChannel = communicationChannel;
		}

		protected override void OnStateStarting(Action onCompleteCallback)
		{
			// If the data cannot be loaded, nothing is pushed and the state completes through the
			// base class as usual.
			StateMachineData loadedStateMachine = GetStateMachineData();
			if (loadedStateMachine != null)
			{
				onStartCompleteCallback = onCompleteCallback;
				PushStateMachine(loadedStateMachine, UsePrivateCommunicationChannel);
				if(skipIntroWait)
				{
					if(onStartCompleteCallback != null)
					{
						onStartCompleteCallback();
						onStartCompleteCallback = null;
					}
					
				}
				// The base gets null because completion stays with the stored callback.
				base.OnStateStarting(null);
			}
			else
			{
				base.OnStateStarting(onCompleteCallback);
			}
		}

		protected override void OnStateStopping(Action onCompleteCallback)
		{
			// A layer that is missing or already inactive needs no stopping, so the state finishes
			// through the base at once.
			if(startedActivator != null && startedActivator.IsActive)
			{
				onStopCompleteCallback = onCompleteCallback;
				startedActivator.Deactivate(deactivateImmediatelyOnTransition);
				if(skipOutroWait)
				{
					if(onStopCompleteCallback != null)
					{
						onStopCompleteCallback();
						onStopCompleteCallback = null;
					}
				}
			}
			else
			{
				base.OnStateStopping(onCompleteCallback);
			}
		}
		
		protected override void OnStateStopped()
		{
			// Unsubscribing keeps later events from the child layer from reaching this action's
			// handlers.
			if(startedActivator != null)
			{
				startedActivator.LayerDeactivatedEvent -= OnLayerDeactivatedEvent;
				startedActivator.StateStartedEvent -= OnStateStartedEvent;
			}
		}

		protected virtual void PushStateMachine(StateMachineData stateMachineData, bool usePrivateCommunicationChannel)
		{
			// Any layer pushed earlier is removed immediately, so at most one pushed layer is
			// tracked. PopStateMachine unsubscribes before it deactivates, so that removal never
			// fires the stop callback.
			PopStateMachine();
			startedActivator = PushStateMachine(activator, stateMachineData, UsePrivateCommunicationChannel);
			startedActivator.LayerDeactivatedEvent += OnLayerDeactivatedEvent;
			// A layer that is still transitioning in makes the action wait for its
			// StateStartedEvent. Any other state counts as already started.
			if (startedActivator.State == LayerActivatorState.TRANSITIONING_STATE_IN)
			{
				//we're doing a transition so wait for animations
				startedActivator.StateStartedEvent += OnStateStartedEvent;
			}
			else
			{
				//we should immediately be in the started state, so fire off the start callback.
				if(onStartCompleteCallback != null)
				{
					onStartCompleteCallback();
					onStartCompleteCallback = null;
				}
			}
			OnLayerStarted(startedActivator);
		}

		private void OnStateStartedEvent(ILayerActivator layerOfState, IState activatedState)
		{
			// Events from other layers are ignored, and the handler unsubscribes after the first
			// match.
			if (layerOfState == startedActivator)
			{
				startedActivator.StateStartedEvent -= OnStateStartedEvent;
				if (onStartCompleteCallback != null)
				{
					onStartCompleteCallback();
					onStartCompleteCallback = null;
				}
			}
		}

		protected virtual void PopStateMachine()
		{
			if (startedActivator != null)
			{
				startedActivator.LayerDeactivatedEvent -= OnLayerDeactivatedEvent;
				startedActivator.StateStartedEvent -= OnStateStartedEvent;
				startedActivator.Deactivate(true);
				startedActivator = null;
			}
		}

		protected virtual ILayerActivator PushStateMachine(ILayerActivator activator, StateMachineData loadedStateMachine, bool usePrivateCommunicationChannel)
		{
			return activator.PushStateMachine(loadedStateMachine, usePrivateCommunicationChannel);
		}

		protected virtual void OnLayerStarted(ILayerActivator newLayer)
		{

		}

		protected virtual void OnLayerDeactivatedEvent(ILayerActivator closedLayer, bool isChildLayer)
		{
			// Only the layer this action pushed releases the stop callback.
			if(closedLayer == startedActivator)
			{
				closedLayer.LayerDeactivatedEvent -= OnLayerDeactivatedEvent;
				closedLayer.StateStartedEvent -= OnStateStartedEvent;
				if(onStopCompleteCallback != null)
				{
					onStopCompleteCallback();
					onStopCompleteCallback = null;
				}
			}
		}

		protected virtual StateMachineData GetStateMachineData()
		{
			// Resolves the GUID through LoadGUIDIfAvailable, and a null result sends
			// OnStateStarting down its fallback path.
			return GetCanvasGUID().LoadGUIDIfAvailable<StateMachineData>();
		}

		protected abstract string GetCanvasGUID();
	}
}
