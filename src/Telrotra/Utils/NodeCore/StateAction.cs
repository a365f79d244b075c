/*
 * Base lifecycle for state machine actions. Each public method sets State and then calls a
 * protected virtual hook that subclasses override. Start and Stop finish asynchronously: State
 * reaches STARTED or STOPPED only when the hook calls its completion callback, and by default the
 * hook calls it at once.
 */
using System;

using Telrotra.Utils.Injection;

namespace Telrotra.Utils.NodeCore
{
	/// <summary>
	/// Default implementation for state machine actions.
	/// </summary>
	[System.Serializable]
	public abstract class StateAction : IUpdatable
	{
		public enum StateActionState
		{
			NOT_STARTED,
			
			WILL_START,
			STARTING,
			STARTED,
			
			RUNNING,
			
			STOPPING,
			STOPPED
		}


		public StateActionState State { get; private set; }

		public string StateName { get; private set; }

		public void SetStateName(string str)
		{
			StateName = str;
		}
		
		public void ProcessWillStart()
		{
			State = StateActionState.WILL_START;

			OnStateWillStart();
		}

		public void Start(Action onCompleteCallback)
		{
			State = StateActionState.STARTING;

			OnStateStarting(() =>
			{
				State = StateActionState.STARTED;

				onCompleteCallback();
			});
		}

		public void ProcessStateStarted()
		{
			OnStateStarted();
		}


		public void Update()
		{
			// The hook runs only after Start has completed, and the first such call moves STARTED
			// to RUNNING. Calls in any other state, STOPPING included, do nothing.
			if (State == StateActionState.STARTED || State == StateActionState.RUNNING)
			{
				State = StateActionState.RUNNING;

				OnStateUpdate();
			}
		}


		public void Stop(Action onCompleteCallback)
		{
			State = StateActionState.STOPPING;

			OnStateStopping(() =>
			{
				State = StateActionState.STOPPED;

				onCompleteCallback();
			});
		}

		/// <summary>
		/// Goes through STOPPING to STOPPED within this one call and takes no completion callback.
		/// </summary>
		public void StopImmediately()
		{
			State = StateActionState.STOPPING;
			
			OnStateStoppingImmediately();
			
			State = StateActionState.STOPPED;
		}

		public void ProcessStateStopped()
		{
			OnStateStopped();
		}




		protected virtual void OnStateWillStart() {}
		/// <summary>
		/// The null-conditional invoke lets callers pass null, as ScopedStateAction does when it
		/// calls the base hooks.
		/// </summary>
		protected virtual void OnStateStarting(Action onCompleteCallback) { onCompleteCallback?.Invoke(); }
		protected virtual void OnStateStarted() {}

		protected virtual void OnStateUpdate() {}

		protected virtual void OnStateStopping(Action onCompleteCallback) { onCompleteCallback?.Invoke(); }
		protected virtual void OnStateStopped() {}
		
		protected virtual void OnStateStoppingImmediately() {}
	}
}
