/*
 * Counterpart of the instanced error: holds the name of a non-instanced transaction used as
 * instanced, shown in the full message.
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store.Errors
{
    public class IsNotInstancedError : ErrorObject
    {
        public readonly string TransactionName;

        public string ErrorMessage => $"IsNotInstancedError (Trying to use a non-instanced transaction as instanced: {TransactionName})";
        public string BriefMessage => "IsNotInstancedError";

        public IsNotInstancedError(string transactionName)
        {
            TransactionName = transactionName;
        }
    }
}
