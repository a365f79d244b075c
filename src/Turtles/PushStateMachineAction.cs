/*
 * Start-state-machine action whose canvas GUID is the serialized stateMachine asset.
 */
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.DefaultActions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using UnityEngine;

namespace Turtles
{
    public class PushStateMachineAction : StartStateMachineBase
    {
        [SerializeField, GuidResource(typeof(StateMachineData))]
        private string stateMachine = null;

        [SerializeField]
        private bool usePrivateCommunicationChannel;

        protected override string GetCanvasGUID()
        {
            return stateMachine;
        }

        protected override ILayerActivator PushStateMachine(ILayerActivator activator, StateMachineData loadedStateMachine, bool usePrivateCommunicationChannel)
        {
            // Passes the serialized usePrivateCommunicationChannel field, referenced through this,
            // rather than the parameter of the same name.
            return activator.PushStateMachine(loadedStateMachine, this.usePrivateCommunicationChannel);
        }
    }
}
