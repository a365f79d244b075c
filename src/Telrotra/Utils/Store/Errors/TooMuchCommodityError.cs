/*
 * Mirrors the shortfall error. It stores owned minus required as the excess, computed once at
 * construction. The excess prints with at most two decimals, so 4 shows as "4" and 4.5 as "4.5".
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store.Errors
{
    public class TooMuchCommodityError : CommodityRequirementError
    {
        public CommodityQuantity ExcessQuantity { get; private set; }
        public override string ErrorMessage => $"TooMuchCommodityError (Too much: {ExcessQuantity.Type} -> {ExcessQuantity.Quantity.ToString("0.##")})";
        public override string BriefMessage => $"Exceed: {ExcessQuantity.Type} {ExcessQuantity.Quantity.ToString("0.##")}";

        public TooMuchCommodityError(CommodityQuantity ownedQuantity, CommodityQuantity requiredQuantity)
        {
            ExcessQuantity = ownedQuantity - requiredQuantity;
        }
    }
}
