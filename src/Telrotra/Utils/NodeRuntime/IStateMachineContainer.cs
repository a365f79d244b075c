using System;

namespace Telrotra.Utils.NodeRuntime
{
    /// <summary>
    /// Interface for state machine containers, expected to be polled by the state machine service at run time.
    /// </summary>
    public interface IStateMachineContainer
    {
        /// <summary>
        /// This can be the state machine cache, or the state machine container itself.
        /// </summary>
        UnityEngine.Object SerializationObject { get; }

        /// <summary>
        /// Serialized machine definition; the activator below runs it.
        /// </summary>
        StateMachine StateMachine { get; }

        /// <summary>
        /// Runtime activator for the machine, used by the service polling containers.
        /// </summary>
        LayerActivator Activator { get; }
    }
}
