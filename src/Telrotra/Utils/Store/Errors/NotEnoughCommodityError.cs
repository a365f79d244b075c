/*
 * Stores the shortfall as required minus owned, computed once with CommodityQuantity's
 * subtraction. Both messages print the amount with format "0.##", which allows at most two
 * decimals: 2.5 shows as "2.5" and 3.456 as "3.46".
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store.Errors
{
    public class NotEnoughCommodityError : CommodityRequirementError
    {
        public CommodityQuantity MissingQuantity { get; private set; }

        public override string ErrorMessage => $"NotEnoughCommodityError (Missing: {MissingQuantity.Type} -> {MissingQuantity.Quantity.ToString("0.##")})";
        public override string BriefMessage => $"Missing: {MissingQuantity.Type} {MissingQuantity.Quantity.ToString("0.##")})";

        public NotEnoughCommodityError(CommodityQuantity ownedQuantity, CommodityQuantity requiredQuantity)
        {
            MissingQuantity = requiredQuantity - ownedQuantity;
        }
    }
}
