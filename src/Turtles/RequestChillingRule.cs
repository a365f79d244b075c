/*
 * Rule that passes once the arbiter reports this entity as chilling. Each false read submits a
 * chilling request, so the rule keeps asking for as long as it is polled and refused.
 */
using UnityEngine;
using Telrotra.Utils.Entities;
using Telrotra.Utils.NodeCore;
using Turtles;

namespace Turtles
{
    public class RequestChillingRule : Rule
    {
        private IEntity entity;
        private SnackPartyArbiterService snackPartyArbiterService;

        public override bool Valid
        {
            get
            {
                if (snackPartyArbiterService.IsChilling(entity))
                {
                    return true;
                }

                // A request is made only while not yet chilling. The rule stays false on this read
                // even if the arbiter grants the request at once.
                snackPartyArbiterService.RequestChilling(entity);
                return false;
            }
        }

        public override string DisplayName { get { return "Allowed by arbiter to chill"; } }

        /// <summary>
        /// Must run before Valid is read; both fields are used there without checks.
        /// </summary>
        public void InjectDependencies(IEntity actor, SnackPartyArbiterService snackPartyArbiterService) {
            this.entity = actor;
            this.snackPartyArbiterService = snackPartyArbiterService;
        }
    }
}
