/*
 * When its state starts, completes the chosen NUF state through ForceCompletion. In NUFState this
 * saves the completion and raises the completion event. The name must match a registered state,
 * since GetState returns null otherwise.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.NUF
{
    public class ForceNUFStateCompletedAction : StateAction
    {
        [SerializeField]
        [ConstantTag(typeof(string), typeof(NUFStates))]
        private string state;

        private NUFScopedService nufService;

        public void InjectDependencies(NUFScopedService nufService)
        {
            this.nufService = nufService;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            nufService.GetState(state).ForceCompletion();
        }
    }
}
