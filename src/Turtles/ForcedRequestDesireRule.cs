/*
 * Rule that passes once the arbiter reports a desire for this entity. Until then, each read of
 * Valid asks the arbiter for a forced desire and returns false, so polling the rule keeps the
 * request going.
 */
using UnityEngine;
using Telrotra.Utils.Entities;
using Telrotra.Utils.NodeCore;
using Turtles;

namespace Turtles
{
    public class ForcedRequestDesireRule : Rule
    {
        private IEntity entity;
        private SnackPartyArbiterService snackPartyArbiterService;

        public override bool Valid
        {
            get
            {
                if (snackPartyArbiterService.HasDesire(entity))
                {
                    return true;
                }

                // The request is sent again on every false read; how repeated requests for the
                // same entity are handled is up to the arbiter.
                snackPartyArbiterService.RequestForcedDesire(entity); //fetch our place in line
                return false;
            }
        }

        public override string DisplayName { get { return "Forced by arbiter to have a desire"; } }

        /// <summary>
        /// Must run before Valid is read, because both fields are used there without checks.
        /// </summary>
        public void InjectDependencies(IEntity actor, SnackPartyArbiterService snackPartyArbiterService) {
            this.entity = actor;
            this.snackPartyArbiterService = snackPartyArbiterService;
        }
    }
}
