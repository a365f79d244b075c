/*
 * Three flow rules that test a named NUF state through NUFScopedService: whether it can start, has
 * been completed, or is running. Each has an invert flag, and the service must be injected before
 * Valid is read. DisplayName builds the editor label from the state name and the flag.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.NUF
{
        public class NUFStateCanStartRule : Rule
        {
                [SerializeField]
                [ConstantTag(typeof(string), typeof(NUFStates))]
                private string stateType;

                [SerializeField]
                private bool invert;

                private NUFScopedService nufService;
                
                public override bool Valid
                {
                        // Valid equals the service's answer when invert is false and its negation
                        // when true; for example, invert true with CanStartNUFState true gives
                        // false. An unknown name makes the service answer false, so only the
                        // inverted rule passes.
                        get { return (!invert) == (nufService.CanStartNUFState(stateType)); }

                }

                public override string DisplayName
                {
                        get { return (invert ? "can't start " : " can start ") + stateType.ToString(); }
                }
                
                public void InjectDependencies(NUFScopedService nufService)
                {
                        this.nufService = nufService;
                }
        }
        
        public class NUFStateCompletedRule : Rule
        {
                [SerializeField]
                [ConstantTag(typeof(string), typeof(NUFStates))]
                private string stateType;

                [SerializeField]
                private bool invert;

                private NUFScopedService nufService;
                
                public override bool Valid
                {
                        // An unknown name logs an error and counts as not completed, so only the
                        // inverted rule passes.
                        get { return (!invert) == (nufService.HasNUFStateBeenCompleted(stateType)); }

                }

                public override string DisplayName
                {
                        get { return "" + stateType.ToString() + (invert ? " not completed" : " completed"); }
                }
                
                public void InjectDependencies(NUFScopedService nufService)
                {
                        this.nufService = nufService;
                }
        }
        

        public class NUFStateRunningRule : Rule
        {
                [SerializeField]
                [ConstantTag(typeof(string), typeof(NUFStates))]
                private string stateType;

                [SerializeField]
                private bool invert;

                private NUFScopedService nufService;
                
                public override bool Valid
                {
                        // Checks only the running list, so a state that has already completed
                        // counts as not running.
                        get { return (!invert) == (nufService.IsRunningState(stateType)); }

                }

                public override string DisplayName
                {
                        get { return "" + stateType.ToString() + (invert ? " not running" : " running") ; }
                }
                
                public void InjectDependencies(NUFScopedService nufService)
                {
                        this.nufService = nufService;
                }
        }
}
