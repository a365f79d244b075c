using Telrotra.Utils.Data;
using UnityEngine;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Store.Errors;

namespace Telrotra.Utils.Store
{
    /// <summary>
    /// Checks whether the given MaxTierRequirement is satisfied.
    /// If this is the case then the result is valid
    /// </summary>
    public class MaxTierRequirementChecker : IRequirementChecker<MaxTierRequirement>
    {
        public TransactionResult PerformCheck(MaxTierRequirement requirement)
        {
            var result = new TransactionResult();

            // Equality fails too. With MaxTiers 1, OwnedTiers 0 passes and OwnedTiers 1 is
            // refused.
            if(requirement.OwnedTiers >= requirement.MaxTiers)
                result.AddErrorObject(new TieredTransactionMaxedError());

            return result;
        }
    }
}
