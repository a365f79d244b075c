using System;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.NodeRuntime {

    /// <summary>
    /// Delegate triggered when the state of a layer has changed to activated.
    /// </summary>
    /// <param name="layer">Layer that activated</param>
    public delegate void LayerActivatedHandler(ILayerActivator layer);

    /// <summary>
    /// Delegate triggered when the state of a layer has changed to deactivated.
    /// </summary>
    /// <param name="layer">Layer that deactivated</param>
    /// <param name="isChildLayer">True if this layer was a child layer</param>
    public delegate void LayerDeactivatedHandler(ILayerActivator layer, bool isChildLayer = true);

    /// <summary>
    /// Delegate triggered when the state of a layer has changed to allow interaction or not.
    /// </summary>
    /// <param name="layer">Layer who's interaction state changed</param>
    /// <param name="interactionEnabled">If true, interativity is enabled on this layer</param>
    public delegate void LayerInteractionChangedHandler(ILayerActivator layer, bool interactionEnabled);

    /// <summary>
    /// Delegate triggered when the state of a state changes.
    /// </summary>
    /// <param name="layerOfState">Parent layer of state</param>
    /// <param name="activatedState">The state that was started</param>
    public delegate void StateStartedHandler(ILayerActivator layerOfState, IState activatedState);

    /// <summary>
    /// Delegate triggered when the state of a state changes.
    /// </summary>
    /// <param name="layerOfState">Parent layer of state</param>
    /// <param name="deactivatedState">The state that was stopped</param>
    public delegate void StateStoppedHandler(ILayerActivator layerOfState, IState deactivatedState);

    /// <summary>
    /// Delegate triggered when a child layer has requested activating of a certain state using message-passing.
    /// </summary>
    /// <param name="layerOfState">Layer that received request</param>
    /// <param name="requestedActivatedState">State requested to be activated</param>
    public delegate void StateActivationRequestHandler(ILayerActivator layerOfState, IState requestedActivatedState);

    /// <summary>
    /// Enumerator describing the running state of a layer.
    /// </summary>
    public enum LayerActivatorState {
        /// <summary>
        /// Starting state before the first activation.
        /// </summary>
        NOT_ACTIVATED,
        TRANSITIONING_STATE_IN,
        TRANSITIONING_STATE_OUT,
        RUNNING,
        /// <summary>
        /// Transitional state: deactivation has been requested, but it waits until the parent layer
        /// has finished transitioning in.
        /// </summary>
        DEACTIVATING, // Deactivate() is called on this layer, but it's parent is still transitioning in
        /// <summary>
        /// Final state; NOT_ACTIVATED is only the state before first activation.
        /// </summary>
        DEACTIVATED
    }

    /// <summary>
    /// A layer activator, fully usable state machine interface. Activates and deactivates a layer and its child layers as needed.
    /// </summary>
    public interface ILayerActivator {

        /// <summary>
        /// Deactivation events carry whether the layer was a child, so a parent can tell a child
        /// closing from itself closing.
        /// </summary>
        event LayerActivatedHandler LayerActivatedEvent;
        event LayerDeactivatedHandler LayerDeactivatedEvent;
        event StateStartedHandler StateStartedEvent;
        event StateStoppedHandler StateStoppedEvent;

        LayerActivatorState State { get; }
        bool IsActive { get; }
        string Name { get; }
        /// <summary>
        /// Zero or higher, growing by one for each pushed child machine.
        /// </summary>
        int Depth { get; } // the current depth when dealing with child state machines, i.e. how nested the machine is
        /// <summary>
        /// Always the outermost layer, whichever nested layer is asked.
        /// </summary>
        LayerActivator TopLayer { get; } // fetches the top state machine logic, i.e. the one furthest up the stack
        /// <summary>
        /// Empty until the first transition through a link.
        /// </summary>
        ILink PreviousLink { get; } // fetches the link that allowed us to transition to the currently running state

        /// <summary>
        /// A null entrypoint selects the default entrypoint of the machine data.
        /// </summary>
        void Activate(string entrypoint = null); // activates a layer using the optionally defined entrypoint (will use the default entrypoint if no entrypoint tag is given)
        /// <summary>
        /// Default true skips the transition-outs; pass false to let states run closing actions
        /// before the layer ends.
        /// </summary>
        void Deactivate(bool deactivateImmediately = true); // deactivates the layer, immediately optionally by passing false to perform all transition outs, allowing things to perform sustained actions to de-activate, e.g. a dialogue bubble closing animation.

        /// <summary>
        /// Pushes a child machine onto this layer. A private communication channel keeps its
        /// messages to itself; startImmediately false leaves it pushed but not activated; a null
        /// injector presumably means the layer's own, so pass a CloneDependencyInjector result to
        /// override dependencies locally.
        /// </summary>
        ILayerActivator PushStateMachine(IStateMachineData stateMachineData, bool usePrivateCommunicationChannel = false, bool startImmediately = true, string entrypoint = null, IDependencyInjector dependencyInjector = null); 

        /// <summary>
        /// Make a clone of the layer activators dependency injector, which can be modified locally and be used for pushing state machines.
        /// </summary>
        IDependencyInjector CloneDependencyInjector();
    }
}
