/*
 * Tracks an analytics action named stateName either when its state starts or when it stops, as
 * chosen by requiredFlowState. It only sends if, at that moment, the NUF scoped service is running
 * the state named by stateTypeRequiredToRun.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NUF;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Analytics send, but NUF
    /// </summary>
    public class NUFAnalyticsSendActionsActions : StateAction
    {
        /// <summary>
        /// Picks which lifecycle callback sends the action; only one of the two does.
        /// </summary>
        private enum RequiredFlowState
        {
            started,
            ended
        }

        [SerializeField]
        private string stateName;

        [ConstantTag(typeof(string), typeof(NUFStates))]
        [SerializeField]
        private string stateTypeRequiredToRun;

        [SerializeField]
        private RequiredFlowState requiredFlowState;

        private NUFScopedService nufService;

        public void InjectDependencies(NUFScopedService nufService)
        {
            this.nufService = nufService;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            if (requiredFlowState == RequiredFlowState.started)
            {
                TrySendAction();
            }
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            if (requiredFlowState == RequiredFlowState.ended)
            {
                TrySendAction();
            }
        }

        /// <summary>
        /// The running-state check happens at call time, so with ended it is made after this state
        /// has stopped.
        /// </summary>
        public void TrySendAction()
        {
            if (nufService.IsRunningState(stateTypeRequiredToRun))
            {
                Analytics.TrackAction(stateName, null);
            }
        }
    }
}
