/*
 * Rule that passes once the arbiter reports a desire for this entity. Each false read asks the
 * arbiter for a consumable desire, so polling the rule keeps the request renewed.
 */
using UnityEngine;
using Telrotra.Utils.Entities;
using Telrotra.Utils.NodeCore;
using Turtles;

namespace Turtles
{
    public class RequestDesireRule : Rule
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

                // The request is repeated on every false read. The result only shows up through
                // HasDesire on a later evaluation.
                snackPartyArbiterService.RequestConsumableDesire(entity); //fetch our place in line
                return false;
            }
        }

        public override string DisplayName { get { return "Allowed by arbiter to have a desire"; } }

        /// <summary>
        /// Must run before Valid is read, because both fields are used there without checks.
        /// </summary>
        public void InjectDependencies(IEntity actor, SnackPartyArbiterService snackPartyArbiterService) {
            this.entity = actor;
            this.snackPartyArbiterService = snackPartyArbiterService;
        }
    }
}
