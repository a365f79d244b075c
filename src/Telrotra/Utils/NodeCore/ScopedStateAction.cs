using System;
using System.Collections.Generic;

using UnityEngine;

using Telrotra.Utils.ObjectContext;
using Telrotra.Utils.Events;


namespace Telrotra.Utils.NodeCore
{
	/// <summary>
	/// Abstract implementation for state machine actions. 
	/// Several actions can run concurrently, but are bound to a scope, which is represented by the first running action, and the last action running in a the scope.
	/// This kind of action run together, and must wait for each other in order to satisfy preconditions between them.
	/// </summary>
	public abstract class ScopedStateAction<ScopedActionImplementation> : StateAction where ScopedActionImplementation : ScopedStateAction<ScopedActionImplementation>
	{
		/// <summary>
		/// context.Value is the scope holder. Every lifecycle call is forwarded to it, so the
		/// scope's list, flags and frame stamp live only on that instance. Contexts are keyed by
		/// GetType(), so each concrete type forms its own scope, which keeps the casts to
		/// ScopedActionImplementation valid.
		/// </summary>
		protected AnchoredValueContext<ScopedStateAction<ScopedActionImplementation>> context { get; private set; }

		protected IReadOnlyCollection<ScopedStateAction<ScopedActionImplementation>> actionsInScopeReadOnly => actionsInScope.AsReadOnly();
		
		/// <summary>
		/// True only on the instance that holds the scope.
		/// </summary>
		protected bool isRunningScopedAction => context != null && context.Value != null && context.Value == this;

		private List<ScopedStateAction<ScopedActionImplementation>> actionsInScope = new List<ScopedStateAction<ScopedActionImplementation>>();
		
		private AnchoredContextManager anchoredContextManager;
		
		protected int lastUpdatedFrame = -1;


		private bool isScopeStarting;
		private bool isScopeStopping;

		private CallbackManager<string, Action> startingStoppingCallbacks = new CallbackManager<string, Action>(false);


		/// <summary>
		/// By default [ScopedStateAction] implementation provides anchored context management based on the type var.
		/// Injects the anchored context manager that holds the scope contexts.
		/// </summary>
		public void InjectDependencies(AnchoredContextManager anchoredContextManager)
		{
			this.anchoredContextManager = anchoredContextManager;
		}


		protected sealed override void OnStateWillStart()
		{
			base.OnStateWillStart();

			var type = GetType();
			// The first action of a type to start passes itself as the context value. Later ones
			// pass null and join the existing scope.
			if (!anchoredContextManager.ContainsValueContext(type))
			{
				// creates anchored context for the first time
				context = anchoredContextManager.GetOrCreateUniqueAnchoredValueContext<ScopedStateAction<ScopedActionImplementation>>(type, this);
			}
			else
			{
				// retrieves already created anchor context
				context = anchoredContextManager.GetOrCreateUniqueAnchoredValueContext<ScopedStateAction<ScopedActionImplementation>>(type, null);
			}
			context.AddAnchor(this);

			context.Value.StateActionWillStart(this);
		}


		protected sealed override void OnStateStarting(Action onCompleteCallback)
		{
			// Passes null because completion is reported through the scope holder, which may hold
			// it back until the scope itself has started.
			base.OnStateStarting(null);

			context.Value.StateActionStarting(this, onCompleteCallback);
		}


		protected sealed override void OnStateStarted()
		{
			base.OnStateStarted();

			context.Value.StateActionStarted(this);
		}


		protected sealed override void OnStateUpdate()
		{
			base.OnStateUpdate();

			// updates scope only once per frame
			if (context.Value.lastUpdatedFrame < Time.frameCount)
			{
				// Every action in scope runs OnStateUpdate, but the frame stamp is kept on the
				// holder, so OnScopeUpdate runs once per frame however many actions are active.
				context.Value.lastUpdatedFrame = Time.frameCount;
				context.Value.OnScopeUpdate();
			}
		}


		protected sealed override void OnStateStopping(Action onCompleteCallback)
		{
			// The scope is told first. Base gets null, so the stop completes only when the scope
			// invokes onCompleteCallback.
			context.Value.StateActionStopping(this, onCompleteCallback);

			base.OnStateStopping(null);
		}


		protected sealed override void OnStateStoppingImmediately()
		{
			base.OnStateStoppingImmediately();

			context.Value.StateActionStoppingImmediately(this);
		}


		protected sealed override void OnStateStopped()
		{
			// The anchor is removed before the scope sees the stop.
			context.RemoveAnchor(this);

			context.Value.StateActionStopped(this);
		}


		// private methods (state machine)

		private void StateActionWillStart(ScopedStateAction<ScopedActionImplementation> scopedAction)
		{
			actionsInScope.Add(scopedAction);

			if (actionsInScope.Count == 1)
			{
				OnScopeWillStart();
			}

			OnActionWillStartWhileInScope((ScopedActionImplementation)scopedAction);
		}


		private void StateActionStarting(ScopedStateAction<ScopedActionImplementation> scopedAction, Action onCompleteCallback)
		{
			// Only the first action to enter starts the scope. Later actions join while it may
			// still be starting.
			if (actionsInScope.Count == 1)
			{
				isScopeStarting = true;
				OnScopeStarting(() =>
				{
					isScopeStarting = false;
					startingStoppingCallbacks.InvokeForKey("starting", callback => callback(), true);
					OnScopeStarted();
				});
			}

			// If the action finishes starting while the scope is still starting, its callback is
			// parked under "starting" and fired when the scope completes. With the default
			// OnScopeStarting the scope completes synchronously, isScopeStarting is already false
			// here, and nothing is parked.
			bool invokeCallbackOnStartingCompleted = false;
			if (isScopeStarting)
			{
				startingStoppingCallbacks.AddCallback("starting", () =>{ if (invokeCallbackOnStartingCompleted) { OnLeadingScopedActionChanged((ScopedActionImplementation)scopedAction, true); onCompleteCallback(); } });
			}

			Action stateStartingComplete = () => 
			{
				if (!isScopeStarting)
				{
					OnLeadingScopedActionChanged((ScopedActionImplementation)scopedAction, true);
					onCompleteCallback();
				}
				else
				{
					invokeCallbackOnStartingCompleted = true;
				}
			};

			OnActionStartingWhileInScope((ScopedActionImplementation)scopedAction, stateStartingComplete);
		}


		private void StateActionStarted(ScopedStateAction<ScopedActionImplementation> activatedAction)
		{
			OnActionStartedWhileInScope((ScopedActionImplementation)activatedAction);
		}



		private void StateActionStopping(ScopedStateAction<ScopedActionImplementation> scopedAction, Action onCompleteCallback)
		{
			// The scope stops when the only remaining action stops. Any action whose stop
			// completes while the scope is stopping is held until OnScopeStopping completes.
			bool needsToStop = actionsInScope.Count == 1 && !isScopeStopping;
			bool invokeCallbackOnStoppingCompleted = false;
			Action actionStoppingComplete = () => 
			{
				if (!isScopeStopping && !needsToStop)
				{
					onCompleteCallback();
				}
				else
				{
					invokeCallbackOnStoppingCompleted = true;
				}
			};

			OnActionStoppingWhileInScope((ScopedActionImplementation)scopedAction, actionStoppingComplete);


			// This is registered after the action's own stopping hook but before OnScopeStopping,
			// so a synchronous completion of either one still finds the flag and the callback.
			if (needsToStop || isScopeStopping)
			{
				startingStoppingCallbacks.AddCallback("stopping", () =>{ if (invokeCallbackOnStoppingCompleted) onCompleteCallback();});
			}

			if (needsToStop)
			{
				isScopeStopping = true;
				
				OnScopeStopping(() =>
				{
					isScopeStopping = false;
					needsToStop = false;
					startingStoppingCallbacks.InvokeForKey("stopping", callback => callback(), true);
				});
			}
		}

		
		private void StateActionStoppingImmediately(ScopedStateAction<ScopedActionImplementation> scopedAction)
		{
			OnActionStoppingImmediatelyWhileInScope((ScopedActionImplementation)scopedAction);

			if (actionsInScope.Count == 1)
			{
				OnScopeStoppingImmediately();
				
				//Removing anchored context after all
				anchoredContextManager.RemoveAnchoredContext(anchoredContextManager.GetOrCreateUniqueAnchoredValueContext<ScopedStateAction<ScopedActionImplementation>>(GetType(), this));
			}
		}


		private void StateActionStopped(ScopedStateAction<ScopedActionImplementation> stoppedAction)
		{
			// The leading action is the most recently added one, at the end of the list.
			bool wasLeadingActionInScope = (actionsInScope.IndexOf(stoppedAction) == actionsInScope.Count - 1);

			actionsInScope.Remove(stoppedAction);

			OnActionStoppedWhileInScope((ScopedActionImplementation)stoppedAction);

			// With the scope empty, the context is dropped, so the next action to start creates a
			// new one and becomes the holder.
			if (actionsInScope.Count == 0)
			{
				OnScopeStopped();

				//Removing anchored context after all
				anchoredContextManager.RemoveAnchoredContext(anchoredContextManager.GetOrCreateUniqueAnchoredValueContext<ScopedStateAction<ScopedActionImplementation>>(GetType(), this));
			}
			else if (wasLeadingActionInScope)
			{
				// Leadership passes to the next most recent action. isNewAction is false because
				// that action was already running.
				OnLeadingScopedActionChanged(
					(ScopedActionImplementation) actionsInScope[actionsInScope.Count - 1], false);
			}
		}


		// scope listeners

		/// <summary>
		/// Called first before any state action in scope has started.
		/// </summary>
		protected virtual void OnScopeWillStart() {}
		
		/// <summary>
		/// Called once, when the first action in scope is starting.
		/// </summary>
		protected virtual void OnScopeStarting(Action onCompleteCallback) { onCompleteCallback(); }
		
		/// <summary>
		/// Called once the scope has finished its starting.
		/// </summary>
		protected virtual void OnScopeStarted() {}

		/// <summary>
		/// Called once per frame while an action in scope is running.
		/// </summary>
		protected virtual void OnScopeUpdate() {}

		/// <summary>
		/// Called one time, when the last action in scope is stopping, after its OnActionStoppingWhileInScope callback.
		/// </summary>
		protected virtual void OnScopeStopping(Action onCompleteCallback) { onCompleteCallback(); }


		/// <summary>
		/// Called a single time, when the last action in scope is stopped immediately, after OnActionStoppingImmediatelyWhileInScope.
		/// </summary>
		protected virtual void OnScopeStoppingImmediately() {}

		/// <summary>
		/// Last method called in scope. Called after all actions in scope have stopped.
		/// </summary>
		protected virtual void OnScopeStopped() {}


		// action listeners

		/// <summary>
		/// First method called on any action in scope
		/// </summary>	
		protected virtual void OnActionWillStartWhileInScope(ScopedActionImplementation action) {}

		/// <summary>
		/// Called when an action in scope is starting.
		/// Use onCompleteCallback to complete Active state of the StateMachine (otherwise it will never happen) 
		/// </summary>
		protected virtual void OnActionStartingWhileInScope(ScopedActionImplementation action, Action onCompleteCallback) { onCompleteCallback(); }

		/// <summary>
		/// Called after action finished OnActionStartingWhileInScope callback.
		/// </summary>
		protected virtual void OnActionStartedWhileInScope(ScopedActionImplementation action) {}

		/// <summary>
		/// Called when an action in scope is stopping. Use onCompleteCallback to complete the stopping of the action (otherwise it will never happen) 
		/// </summary>
		protected virtual void OnActionStoppingWhileInScope(ScopedActionImplementation action, Action onCompleteCallback) { onCompleteCallback(); }

		/// <summary>
		/// Called when an action in scope is stopped immediately.
		/// </summary>
		protected virtual void OnActionStoppingImmediatelyWhileInScope(ScopedActionImplementation action) {}

		/// <summary>
		/// Called after an action in scope has stopped.
		/// </summary>
		protected virtual void OnActionStoppedWhileInScope(ScopedActionImplementation action) {}
		
		
		protected virtual void OnLeadingScopedActionChanged(ScopedActionImplementation newLeadingAction, bool isNewAction){}
		
		protected virtual void OnLeadingScopedActionWillChange(ScopedActionImplementation newLeadingAction, bool isNewAction){}
	}
}
