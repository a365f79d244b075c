/*
 * Error holding the identifier of an instanced transaction that was used as a non-instanced one;
 * the name appears only in the full message.
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store.Errors
{
    public class IsInstancedError : ErrorObject
    {
        public readonly string TransactionName;

        public string ErrorMessage => $"IsInstancedError (Trying to use an instanced transaction as non-instanced: {TransactionName})";
        public string BriefMessage => "IsInstanced";

        public IsInstancedError(string transactionName)
        {
            TransactionName = transactionName;
        }
    }
}
