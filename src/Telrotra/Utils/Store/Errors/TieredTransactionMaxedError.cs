/*
 * Error with fixed full and brief messages and no data of its own.
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store.Errors
{
    public class TieredTransactionMaxedError : ErrorObject
    {
        public string ErrorMessage => "TieredTransactionMaxedError";
        public string BriefMessage => "TierMaxed";
    }
}
