/*
 * Checks a commodity requirement against the wallet's held quantity of that commodity, adding an
 * error when the quantity is below the minimum or above the maximum and returning a result with no
 * errors when it lies within both bounds.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.Logging;
using UnityEngine;
using Telrotra.Utils.Store.Errors;

namespace Telrotra.Utils.Store
{
    public class CommodityRequirementChecker : IRequirementChecker<CommodityRequirement>
    {
        private Wallet wallet;
        public CommodityRequirementChecker(Wallet wallet)
        {
            this.wallet = wallet;
        }

        public TransactionResult PerformCheck(CommodityRequirement requirement)
        {
            var result = new TransactionResult();

            var ownedCommodity = wallet.GetCommodityQuantity(requirement.CommodityType);

            // Both bounds are inclusive: holding 5 against a minimum of 10 adds
            // NotEnoughCommodityError, and holding exactly 10 adds none. Both errors are added if
            // the minimum exceeds the maximum.
            if (ownedCommodity.Quantity < requirement.MinimumQuantity.Quantity)
                result.AddErrorObject(new NotEnoughCommodityError(ownedCommodity, requirement.MinimumQuantity));


            if (ownedCommodity.Quantity > requirement.MaximumQuantity.Quantity)
                result.AddErrorObject(new TooMuchCommodityError(ownedCommodity, requirement.MaximumQuantity));


            return result;
        }
    }
}
