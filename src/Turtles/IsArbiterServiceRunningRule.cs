/*
 * Rule that mirrors the arbiter service's IsRunning flag, optionally inverted by a serialized
 * field.
 */
using UnityEngine;
using Telrotra.Utils.Entities;
using Telrotra.Utils.NodeCore;
using Turtles;

namespace Turtles
{
    public class IsArbiterServiceRunningRule : Rule
    {
        [SerializeField]
        private bool invert;
        private SnackPartyArbiterService snackPartyArbiterService;

        /// <summary>
        /// Valid is IsRunning XOR invert: with invert false it is true while running, and with
        /// invert true it is true while stopped.
        /// </summary>
        public override bool Valid { get {return !(snackPartyArbiterService.IsRunning == invert);} }

        public void InjectDependencies(SnackPartyArbiterService snackPartyArbiterService)
        {
            this.snackPartyArbiterService = snackPartyArbiterService;
        }
    }
}
