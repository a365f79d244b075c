/*
 * Holds the inventory and the transaction that had no further tier. The full message prints the
 * inventory's runtime type and the transaction identifier, so neither may be null then.
 */
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Logging;

namespace Telrotra.Utils.Store.Errors
{
    public class NoMoreTierError : ErrorObject
    {
        public readonly Inventory Context;
        public readonly Transaction FailedTransaction;

        public string ErrorMessage => $"NoMoreTierError (context: {Context.GetType()}, transaction: {FailedTransaction.Identifier})";
        public string BriefMessage => "NoMoreTier";

        public NoMoreTierError(Inventory context, Transaction trans)
        {
            Context = context;

            FailedTransaction = trans;
        }
    }
}
