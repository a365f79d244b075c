/*
 * Pays a CommodityCost from a wallet synchronously. If the wallet holds enough of the cost's
 * commodity, the amount is subtracted along with the related tier; otherwise a
 * NotEnoughCommodityError is recorded. Either way, the callback runs before the method returns.
 */
using System;
using Telrotra.Utils.Services;
using Telrotra.Utils.Store.Errors;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class CommodityCostPayer : ICostPayer<CommodityCost>
    {
        private Wallet wallet;
        private Tier relatedTier;

        public CommodityCostPayer(Wallet wallet, Tier relatedTier)
        {
            if (wallet == null) { throw new ArgumentNullException("wallet cannot be null."); }

            this.wallet = wallet;
            this.relatedTier = relatedTier;
        }

        public YieldInstruction AttemptPayCost(CommodityCost cost, Action<TransactionResult> callback)
        {
            TransactionResult transactionResult = new TransactionResult();

            CommodityQuantity walletQuantity = wallet.GetCommodityQuantity(cost.Quantity.Type);

            // Equal amounts can pay, so holding 10 against a cost of 10 succeeds. The < operator
            // throws if the wallet returns a quantity of a different type.
            if (walletQuantity < cost.Quantity)
            {
                transactionResult
                    .AddErrorObject(new NotEnoughCommodityError(walletQuantity, cost.Quantity));
            }
            else
            {
                wallet.SubtractCommodityQuantity(cost.Quantity, relatedTier);
            }

            callback(transactionResult);
            // Null is returned as the YieldInstruction because the work is already done when the
            // callback has run.
            return null;
        }
    }
}
