/*
 * Runs a stack of hierarchical state-machine layers. Each LayerActivator runs one state machine
 * and moves to another state when every rule on an outgoing link is valid. It can push child
 * layers that run on top of it. A state change goes through TryStartState: the previous actions
 * stop through the loading screen manager, then the new state's actions are injected and started,
 * and only then are the new state's link rules activated. Completion is driven by callbacks, so
 * State tracks the transition phase and blocks new transitions until RUNNING. Child layers get
 * cloned injectors and pass their events up to the parent, and all children must finish
 * deactivating before the parent raises its own deactivated event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Misc;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Serialization;
using UnityEngine;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Debug = UnityEngine.Debug;
using Telrotra.Utils.Data;
using Object = UnityEngine.Object;

namespace Telrotra.Utils.NodeRuntime
{
    public class LayerActivator: ILayerActivator
    {
		public readonly IInterfaceInjector InterfaceInjector;

		public readonly IStateMachineData StateMachineData;

        /// <summary>
        /// Phase of this layer. TryStartState moves it through TRANSITIONING_STATE_OUT,
        /// TRANSITIONING_STATE_IN and RUNNING, and Deactivate moves it through DEACTIVATING to
        /// DEACTIVATED.
        /// </summary>
        public LayerActivatorState State { get; private set; }

        /// <summary>
        /// DEACTIVATING counts as transitioning, so TryStartState and UpdateLinks do not start a
        /// new state while the layer is shutting down.
        /// </summary>
        public bool IsTransitioning
        {
            get
            {
                return State == LayerActivatorState.TRANSITIONING_STATE_IN ||
                       State == LayerActivatorState.TRANSITIONING_STATE_OUT ||
                       State == LayerActivatorState.DEACTIVATING;
            }
        }
        /// <summary>
        /// Turns false as soon as Deactivate is requested, even while a transition is still
        /// finishing and State has not changed yet.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !shouldDeactivate && 
                    State != LayerActivatorState.NOT_ACTIVATED && 
                    State != LayerActivatorState.DEACTIVATED &&
                    State != LayerActivatorState.DEACTIVATING;
            }
        }
        
        /// <summary>
        /// When true, Activate and UpdateLinks do not change state locally; TryStartState only
        /// raises StateActivationRequestedEvent.
        /// </summary>
        public bool IsNetworkedClient { get; private set; }

        public IState NextState { get; private set; }
        public IState PreviousState { get; private set; }
        public IState CurrentState { get; private set; }

        /// <summary>
        /// Set by UpdateLinks before TryStartState runs, so it is recorded even when the start is
        /// rejected or only requested.
        /// </summary>
        public ILink PreviousLink { get; private set; }

        /// <summary>
        /// The root keeps the default 0, and each pushed layer gets its parent's Depth + 1.
        /// </summary>
        public int Depth { get; private set; }
        public int TreeSiblingIndex { get; set; }

        /// <summary>
        /// The handlers start as empty lambdas so the events can be raised without null checks.
        /// </summary>
        public event LayerActivatedHandler LayerActivatedEvent = a => { };
        public event LayerDeactivatedHandler LayerDeactivatedEvent = (a,b) => { };
        public event StateActivationRequestHandler StateActivationRequestedEvent = (a,b) => { };
        public event StateStartedHandler StateTransitionHasStartedEvent = (a,b) => { };
        public event StateStartedHandler StateStartedEvent = (a,b) => { };
        public event StateStoppedHandler StateStoppedEvent = (a,b) => { };

        public string Name { get; private set; }
        
        /// <summary>
        /// currentRules holds every rule of the current state's unmuted links; currentRuleTable
        /// groups the same rules by link for CheckValidLink.
        /// </summary>
        List<Rule> currentRules = new List<Rule>();
        Dictionary<ILink, List<Rule>> currentRuleTable = new Dictionary<ILink, List<Rule>>();
        /// <summary>
        /// Pushed child layers in push order, with the last entry on top. A child is removed by
        /// OnLayerDeactivatedCallback when it finishes deactivating.
        /// </summary>
        List<LayerActivator> childActivators = new List<LayerActivator>();
        /// <summary>
        /// Actions of the running state. SetStateStartedOnActions fills this list, and Deactivate
        /// and the next transition stop its actions.
        /// </summary>
        List<StateAction> currentActions = new List<StateAction>();
        
        /// <summary>
        /// Optional replacement templates, matched by SerializedClassHelper.FindOverride and passed
        /// unchanged to every pushed child.
        /// </summary>
        List<StateActionTemplate> overrideActionData;
        List<RuleTemplate> overrideRuleData;

        /// <summary>
        /// State whose outgoing links are watched. It is null between DeactivateRules and
        /// ActivateLinks, which keeps CheckValidLink from choosing a link mid-transition.
        /// </summary>
        IState linkedState;

        /// <summary>
        /// Set by Deactivate. If a transition is running, the shutdown waits until it ends; the
        /// transition then calls Deactivate again with shouldDeactivateImmediately.
        /// </summary>
        bool shouldDeactivate;
        bool shouldDeactivateImmediately;

        LoadingScreenManager loadingScreenManager;

        InputTogglerModule interactionModule;

        /// <summary>
        /// Follows the newest child recursively. For example, a root with children A and B, where B
        /// has child C, returns C; a layer without children returns itself.
        /// </summary>
        public LayerActivator TopLayer
        { get { return childActivators.Count > 0 ? childActivators[childActivators.Count - 1].TopLayer : this; } }
        public LayerActivator(IStateMachineData stateMachineData, IInterfaceInjector interfaceInjector, LoadingScreenManager loadingScreenManager, List<StateActionTemplate> overrideActions = null, List<RuleTemplate> overrideRules = null) 
        {
            this.loadingScreenManager = loadingScreenManager;
            Name = stateMachineData.Name;
            StateMachineData = stateMachineData;
            overrideActionData = overrideActions;
            overrideRuleData = overrideRules;
            InterfaceInjector = interfaceInjector;
            interactionModule = interfaceInjector.GetModule<InputTogglerModule>();

            // Bind the layer inside the injector
            var interfaceInjectorModule = interfaceInjector.GetModule<IDependencyInjector>();
            if (interfaceInjectorModule != null)
            {
                // Registers this layer under both its interface and its concrete type, so actions
                // and rules injected through this injector can receive it.
                interfaceInjectorModule.Bind<ILayerActivator>().ToInstance(this);
                interfaceInjectorModule.Bind<LayerActivator>().ToInstance(this);
            }
        }

        /// <summary>
        /// Raises LayerActivatedEvent before the entry state starts. When GetEntrypoint returns
        /// null, DefaultEntrypoint is used; on a networked client only the activation request is
        /// sent.
        /// </summary>
        public void Activate(string entrypoint = null)
        {
            LayerActivatedEvent(this);
            var entryState = StateMachineData.GetEntrypoint(entrypoint) ?? StateMachineData.DefaultEntrypoint;
            TryStartState(new RunTimeState(entryState), IsNetworkedClient);
        }

        /// <summary>
        /// Used when needing to force a specific state to run.
        /// Returns true if the state can be swapped into, false if the state was rejected for some reason.
        /// </summary>
        public bool ForceStartState(IState targetState)
        {
            // Does not pass IsNetworkedClient, so the state is started locally even on a networked
            // client. It is still rejected when it has the current state's Identifier or when a
            // transition is running.
            return TryStartState(new RunTimeState(targetState));
        }
        /// <summary>
        /// A graceful shutdown (deactivateImmediately false) waits for every current action's Stop
        /// callback before clearing the state. An immediate shutdown calls StopImmediately on each
        /// action and clears at once.
        /// </summary>
        public void Deactivate(bool deactivateImmediately = true)
        {
            shouldDeactivate = true;
            shouldDeactivateImmediately = deactivateImmediately;

            //Wait until state transition is over
            if (IsTransitioning)
            {
                // When the running transition ends, onStartedNewActions in TryStartState sees
                // shouldDeactivate and calls Deactivate again.
                return;
            }

            State = LayerActivatorState.DEACTIVATING;
            if (interactionModule != null) interactionModule.DisableInput();
            // Dropping the rules also clears linkedState, so UpdateLinks cannot pick a link while
            // the actions stop.
            DeactivateRules(currentRules);

            //Stop taking more actions and rules
            Action deactivateActions = (() =>
            {
                RemoveFromInjector(currentActions);
                ProcessStateStoppedForActions(currentActions, CurrentState);
                PreviousState = CurrentState;
                if (CurrentState != null)
                {
                    CurrentState = null;
                }

                // While children remain, finishing is left to DeactivatingLayerChildLayerCallback,
                // which runs when the last child has deactivated.
                if(childActivators.Count == 0)
                    FinishDeactivating();
            });

            if (!deactivateImmediately)
            {
                StopActions(currentActions, deactivateActions);
            }
            else
            {
                foreach (var action in currentActions)
                {
                    action.StopImmediately();
                }
                deactivateActions();
            }

            if (childActivators.Count > 0)
            {
                // Copied because each child removes itself from childActivators through
                // OnLayerDeactivatedCallback, possibly during this loop.
                var childLayerClone = new List<LayerActivator>(childActivators);
                for (int i = 0; i < childLayerClone.Count; i++)
                {
                    var layer = childLayerClone[i];
                    // Subscribed after OnLayerDeactivatedCallback (added in PushStateMachine), so
                    // it runs after the child has been removed and its count check sees only the
                    // remaining children.
                    layer.LayerDeactivatedEvent += DeactivatingLayerChildLayerCallback;
                    layer.Deactivate(deactivateImmediately);
                }
            }
        }

        /// <summary>
        /// Inactive layers are skipped. Children are updated first, from newest to oldest, without
        /// recurse. This layer takes at most one link per pass, and with recurse set the check
        /// repeats after a link is taken.
        /// </summary>
        public void UpdateLinks(bool recurse = false)
        {
            if (!IsActive)
                return;

            for (int i = childActivators.Count - 1; i >= 0; i--)
            {
                childActivators[i].UpdateLinks();
            }
            ILink validLink = null;
            // CheckValidLink finds the first link whose rules all hold; the link is taken only
            // when no transition is running.
            if (CheckValidLink(out validLink) && !IsTransitioning)
            {
                PreviousLink = validLink;
                TryStartState(new RunTimeState(validLink.Destination), IsNetworkedClient);
                if (recurse)
                    UpdateLinks(recurse);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException on an inactive layer. Input is disabled through this
        /// layer's input module before the child is created.
        /// </summary>
        public ILayerActivator PushStateMachine(IStateMachineData stateMachineData, bool usePrivateCommunicationChannel = false, bool startImmediately = true, string entrypoint = null, IDependencyInjector dependencyInjector = null)
        {
            if (!IsActive)
                throw new System.InvalidOperationException("Trying to push a state machine onto an inactive layer!");

            if (interactionModule != null) interactionModule.DisableInput();

            // Start state machine layer 
            var newInterfaceInjector = InterfaceInjector.Clone() as IInterfaceInjector;
            // A supplied dependency injector replaces the cloned one inside the child's interface
            // injector, so the child's bindings go there.
            if (dependencyInjector != null)
            {
                newInterfaceInjector.RemoveModule(newInterfaceInjector.GetModule<IDependencyInjector>());
                newInterfaceInjector.AddModule(dependencyInjector);
            }
            if (usePrivateCommunicationChannel)
            {
                // Store old event dispatcher
                var interfaceInjectorModule = InterfaceInjector.GetModule<IDependencyInjector>();
                var newInterfaceInjectorModule = newInterfaceInjector.GetModule<IDependencyInjector>();
                var oldEventDispatcher = interfaceInjectorModule.Get<IEventDispatcher>(null, true, true);
                // If the parent has no dispatcher, the child keeps whatever IEventDispatcher
                // binding the clone carries.
                if(oldEventDispatcher != null)
                newInterfaceInjectorModule.Bind<IEventDispatcher>().ToInstance(
                    new EventRemapper("Layer: " + stateMachineData.Name, oldEventDispatcher));
            }

            var layerActivator = new LayerActivator(stateMachineData, newInterfaceInjector, loadingScreenManager, overrideActionData, overrideRuleData);
            layerActivator.Depth = Depth + 1;
            // The child count before the add, so siblings get 0, 1, 2 in push order.
            layerActivator.TreeSiblingIndex = childActivators.Count;

            layerActivator.IsNetworkedClient = IsNetworkedClient;

            // Every child event is raised again by this layer's matching event, so subscribers on
            // the root see events from all descendants with the originating activator as sender.
            layerActivator.StateActivationRequestedEvent += OnStateActivationRequestedCallback;
            layerActivator.StateTransitionHasStartedEvent += OnStateTransitionHasStartedCallback;
            layerActivator.StateStartedEvent += OnStateStartedCallback;
            layerActivator.StateStoppedEvent += OnStateStoppedCallback;
            layerActivator.LayerActivatedEvent += OnLayerActivatedCallback;
            layerActivator.LayerDeactivatedEvent += OnLayerDeactivatedCallback;

            childActivators.Add(layerActivator);
            
            // With startImmediately false, the caller must call Activate on the returned layer.
            if (startImmediately)
                layerActivator.Activate(entrypoint);

            return layerActivator;
        }

        /// <summary>
        /// Clones the whole interface injector and returns only its IDependencyInjector module, for
        /// example to pass as the dependencyInjector argument of PushStateMachine.
        /// </summary>
        public IDependencyInjector CloneDependencyInjector()
        {
            IInterfaceInjector clone = InterfaceInjector.Clone() as IInterfaceInjector;
            return clone.GetModule<IDependencyInjector>();
        }

        /// <summary>
        /// Only direct children are updated here. Layers pushed later copy the flag from their
        /// parent in PushStateMachine.
        /// </summary>
        public void SetAsNetworkedClient(bool isNetworkedClient)
        {
            IsNetworkedClient = isNetworkedClient;
            foreach (var layerActivator in childActivators)
            {
                layerActivator.IsNetworkedClient = isNetworkedClient;
            }
        }
        /// <summary>
        /// Builds a snapshot tree of this layer and all its descendants, with children in push
        /// order.
        /// </summary>
        public Tree<LayerActivator> GetActivatorTree()
        {
            var activatorTree = new Tree<LayerActivator>(this);
            for (int i = 0; i < childActivators.Count; i++)
            {
                var childDummy = childActivators[i];
                var subTree = childDummy.GetActivatorTree();
                activatorTree.AddChild(subTree);
            }
            return activatorTree;
        }

	    /// <summary>
	    /// Marked Conditional on DEBUG_FLOW, so calls to it are omitted unless that symbol is
	    /// defined; the body is empty.
	    /// </summary>
	    [System.Diagnostics.Conditional("DEBUG_FLOW")]
	    public static void DebugLogFlow(string logString, object origin)
	    {
	    }

        /// <summary>
        /// Acts only on a child's own completion (isChildLayer false); events passed up from deeper
        /// layers arrive with true and are ignored. It unsubscribes itself and finishes this layer
        /// once no children remain and shutdown is still pending.
        /// </summary>
        private void DeactivatingLayerChildLayerCallback(ILayerActivator layer, bool isChildLayer)
        {
            if (!isChildLayer)
            {
                layer.LayerDeactivatedEvent -= DeactivatingLayerChildLayerCallback;
                if (childActivators.Count == 0 && shouldDeactivate)
                    FinishDeactivating();
            }
        }

        /// <summary>
        /// Reachable from both deactivateActions and the child callback; the DEACTIVATED check
        /// makes it run once. It disposes the injector before raising LayerDeactivatedEvent with
        /// isChildLayer false.
        /// </summary>
        void FinishDeactivating()
        {
            if(State == LayerActivatorState.DEACTIVATED) return;
            InterfaceInjector.Dispose();
            shouldDeactivate = false;
            State = LayerActivatorState.DEACTIVATED;
            LayerDeactivatedEvent(this, false);
        }

        /// <summary>
        /// Does nothing once deactivation has been requested, because IsActive is then false.
        /// </summary>
        void EnableInput()
        {
            if(IsActive && interactionModule != null) interactionModule.EnableInput();
        }

        /// <summary>
        /// Returns false when the state has the current state's Identifier, when only a request is
        /// sent, or when a transition or deactivation is running. Returns true once the transition
        /// has begun, which may still finish later through callbacks.
        /// </summary>
        bool TryStartState(RunTimeState state, bool onlySendRequestEvent = false)
        {
            if (CurrentState != null && CurrentState.Data != null && CurrentState.Data.Identifier == state.Data.Identifier && !onlySendRequestEvent)
                return false;

            // On this path no state changes; listeners receive the request instead.
            if (onlySendRequestEvent)
            {

                StateActivationRequestedEvent(this, state);
                return false;
            }


            if (State == LayerActivatorState.TRANSITIONING_STATE_IN ||
                State == LayerActivatorState.TRANSITIONING_STATE_OUT ||
                State == LayerActivatorState.DEACTIVATING)
                return false;

            // From here the transition is committed. The previous actions are snapshotted because
            // currentActions is replaced when the new state starts.
            State = LayerActivatorState.TRANSITIONING_STATE_OUT;
            var previousActions = new List<StateAction>(currentActions);
            if (CurrentState != null)
                DeactivateRules(currentRules);

            var prevState = CurrentState;
            NextState = state;
            if (interactionModule != null) interactionModule.DisableInput();
            var loadingScreenInteractors = new List<ILoadingScreenInteractor>();
            // New actions are injected and receive ProcessWillStart before any previous action
            // stops. Those implementing ILoadingScreenInteractor are collected for the loading
            // screen.
            var newStateActions = new List<StateAction>(state.GetOrCreateActions(overrideActionData));
            foreach (var action in newStateActions)
            {
                InterfaceInjector.Inject(action);
                action.ProcessWillStart();
                if (typeof(ILoadingScreenInteractor).IsAssignableFrom(action.GetType()))
                {
                    var interactor = (ILoadingScreenInteractor)(object) action;

                    loadingScreenInteractors.Add(interactor);
                }
            }

            // some actions need to be started in a slightly different order (needing PreviousState to be set when starting)
            bool stoppedPreviousActions = CurrentState == null;
            // Runs once every new action reports started. It finishes the stop processing if that
            // is still pending, activates links, sets currentActions, re-enables input and marks
            // RUNNING. It then either performs a deferred Deactivate or checks links at once, so a
            // state whose rules already hold moves on immediately.
            Action<Action> onStartedNewActions = ((Action onTransitionDone) =>
            {
                if (!stoppedPreviousActions)
                {
                    stoppedPreviousActions = true;
                    ProcessStateStoppedForActions(previousActions, prevState);
                }
                ProcessNextStateStarted(state);
                EnableInput();
                State = LayerActivatorState.RUNNING;
                if (shouldDeactivate)
                    Deactivate(shouldDeactivateImmediately);
                else
                    UpdateLinks();
                
                if(onTransitionDone != null)
                    onTransitionDone();
            });

            // Makes StateTransitionHasStartedEvent fire once, on whichever comes first: all
            // previous actions stopping, or StopActions returning while stops are still pending.
            var transitionEventInvoked = false;
            // Removes the old actions from the injector, swaps CurrentState to the new state
            // (PreviousState keeps the old one) and starts the new actions. The stopped
            // notification for the old actions runs inside onStartedNewActions when the starts
            // complete synchronously, and otherwise right after StartActions returns.
            Action<Action> onStoppedPreviousActions = ((Action onTransitionDone) =>
            {
                if (!transitionEventInvoked)
                {
                    transitionEventInvoked = true;
                    StateTransitionHasStartedEvent(this, state);
                }

                RemoveFromInjector(previousActions);

                State = LayerActivatorState.TRANSITIONING_STATE_IN;
                PreviousState = CurrentState;
                CurrentState = state;
                NextState = null;


                StartActions(newStateActions, () =>onStartedNewActions(onTransitionDone));

                if (!stoppedPreviousActions)
                {
                    stoppedPreviousActions = true;
                    ProcessStateStoppedForActions(previousActions, prevState);
                }
            });

            // On the first activation there is nothing to stop, so the new actions start directly.
            // Otherwise the loading screen manager gets the interactors and a callback whose
            // Action argument is passed through as onTransitionDone.
            if(CurrentState != null)
                loadingScreenManager.RunLoadingScreenForInteractors(
                    loadingScreenInteractors, _ =>
                    {
                        StopActions(previousActions, onStoppedPreviousActions, _);
                        if (!transitionEventInvoked)
                        {
                            transitionEventInvoked = true;
                            StateTransitionHasStartedEvent(this, state);
                        }
                    });
            else
                onStoppedPreviousActions(null);
            return true;
        }

        /// <summary>
        /// Counts down one completion per action and calls callback when the count reaches zero; a
        /// null or empty list calls it immediately. The callback therefore depends on every action
        /// invoking its start completion.
        /// </summary>
        void StartActions(List<StateAction> actions, Action callback)
        {
            if (actions == null || actions.Count == 0)
            {
                callback.Invoke();
                return;
            }

            int actionsToStart = actions.Count;
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].Start(() =>
                {
                    actionsToStart--;
                    if (actionsToStart == 0)
                    {
                        callback();
                    }
                });
            }
        }

        /// <summary>
        /// Adapts a plain callback to the overload that passes a transition-finished action along.
        /// </summary>
        void StopActions(List<StateAction> actions, Action callback)
        {
            Action<Action> wrappedCallback =_  => callback();
            StopActions(actions, wrappedCallback);
        }

        /// <summary>
        /// Calls callback with transitionFinished once every action has invoked its Stop
        /// completion; a null or empty list calls it at once.
        /// </summary>
        void StopActions(List<StateAction> actions, Action<Action> callback, Action transitionFinished = null)
        {
	        
            if (actions == null || actions.Count == 0)
            {
                callback(transitionFinished);
                return;
            }
            int actionsToStop = actions.Count;
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].Stop(() =>
                {
                    actionsToStop--;
                    if(actionsToStop == 0)
                    {
                        callback(transitionFinished);
                    }
                });
            }
        }

        /// <summary>
        /// These handlers raise a child's events again unchanged, passing them up to the root.
        /// </summary>
        void OnStateActivationRequestedCallback(ILayerActivator activator, IState state)
        {
            StateActivationRequestedEvent(activator, state);
        }
        void OnStateTransitionHasStartedCallback(ILayerActivator activator, IState state)
        {
            StateTransitionHasStartedEvent(activator, state);
        }
        void OnStateStartedCallback(ILayerActivator activator, IState state)
        {
            StateStartedEvent(activator, state);
        }
        void OnStateStoppedCallback(ILayerActivator activator, IState state)
        {
            StateStoppedEvent(activator, state);
        }
        void OnLayerActivatedCallback(ILayerActivator activator)
        {
            LayerActivatedEvent(activator);
        }
        /// <summary>
        /// Raised by a direct child with the child as sender, so the flag passed on is true. The
        /// Remove has no effect for deeper layers, which are not in this list.
        /// </summary>
        void OnLayerDeactivatedCallback(ILayerActivator activator, bool isChildLayer)
        {
            LayerDeactivatedEvent(activator, activator != this);
            childActivators.Remove(activator as LayerActivator);
        }

        /// <summary>
        /// Picks the first outgoing link, in list order, whose rules are all Valid; a registered
        /// link with no rules is valid at once. Muted links are never in currentRuleTable, so they
        /// are never chosen.
        /// </summary>
        bool CheckValidLink(out ILink validLink)
        {
            if (linkedState != null)
            {
                for (int i = 0; i < linkedState.OutGoingLinks.Count; i++)
                {
                    var link = linkedState.OutGoingLinks[i];
                    if (currentRuleTable.ContainsKey(link))
                    {
                        var rules = currentRuleTable[link];
                        bool linkValid = true;
                        for (int j = 0; j < rules.Count; j++)
                        {
                            linkValid = linkValid && rules[j].Valid;
                        }
                        if (linkValid)
                        {
                            validLink = link;
                            return true;
                        }
                    }
                }
            }
            validLink = null;
            return false;
        }
        /// <summary>
        /// Raises StateStoppedEvent before notifying each action; a null stoppedState skips only
        /// the event.
        /// </summary>
        void ProcessStateStoppedForActions(List<StateAction> actions, IState stoppedState)
        {
            if(stoppedState != null) StateStoppedEvent(this, stoppedState);

            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].ProcessStateStopped();
            }
        }

        /// <summary>
        /// Unregisters actions from the injector once they are no longer part of the running state.
        /// </summary>
        void RemoveFromInjector(IEnumerable<StateAction> actions)
        {
            foreach (var action in actions)
            {
                InterfaceInjector.Remove(action);
            }
        }

        /// <summary>
        /// Also receives currentRules itself, which is safe because the list is cleared only after
        /// the loop. Clearing linkedState stops link selection until ActivateLinks.
        /// </summary>
        void DeactivateRules(List<Rule> rules)
        {
            for (int i = 0; i < rules.Count; i++)
            {
                InterfaceInjector.Remove(rules[i]);
                rules[i].OnDeactivate();
            }
            linkedState = null;
            currentRuleTable.Clear();
            currentRules.Clear();
        }

        /// <summary>
        /// Links are activated before the actions receive ProcessStateStarted, and
        /// StateStartedEvent is raised last.
        /// </summary>
        void ProcessNextStateStarted(RunTimeState nextState)
        {
            ActivateLinks(nextState);
            SetStateStartedOnActions(nextState);

            if (StateStartedEvent != null)
            {
                StateStartedEvent(this, nextState);
            }
        }
        /// <summary>
        /// Fetches the state's actions again through GetOrCreateActions with the same overrides and
        /// makes them the current actions.
        /// </summary>
        void SetStateStartedOnActions(RunTimeState state)
        {
            currentActions.Clear();
            var stateActions = new List<StateAction>(state.GetOrCreateActions(overrideActionData));
            for (int i = 0; i < stateActions.Count; i++)
            {
                StateAction action = stateActions[i];
                action.ProcessStateStarted();
                currentActions.Add(action);
            }
        }

        /// <summary>
        /// Each rule is created from its link's template, or from an override sharing the same
        /// SerializationObject. Each instance is injected and activated before it is recorded.
        /// </summary>
        void ActivateLinks(IState state)
        {
            currentRuleTable.Clear();
            currentRules.Clear();
            linkedState = state;
            for (int i = 0; i < state.OutGoingLinks.Count; i++)
            {
                var link = state.OutGoingLinks[i];
                if (!link.Data.Mute)
                {
                    // Registers the link even if it has no rules, so CheckValidLink treats it as
                    // valid at once.
                    currentRuleTable.Ensure(link);
                    for (int j = 0; j < link.Data.Rules.Count; j++)
                    {
                        var ruleData = link.Data.Rules[j];
                        var rule = SerializedClassHelper.FindOverride(overrideRuleData, ruleData).Instantiate();
                        if (rule != null)
                        {
	                        InterfaceInjector.Inject(rule);
                            rule.OnActivate();
                            currentRuleTable[link].Add(rule);
                            currentRules.Add(rule);

                        }
                        else
                        {
                            // A null instance is logged and skipped, so the link is judged by its
                            // remaining rules.
                            Telrotra.Utils.Logging.LogUtil.Error("[Flow]" , this, "Null rule defined on link from state: " + state.Name + " (Layer: " + Name + ")");

                        }
                    }
                }
            }
        }

    }
}
