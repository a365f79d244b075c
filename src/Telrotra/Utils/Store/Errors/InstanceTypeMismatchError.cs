/*
 * Reports that a transaction's identifier differs from the identifier of the instance it was
 * applied to. Both names are stored and shown in the full message.
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store.Errors
{
    public class InstanceTypeMismatchError : ErrorObject
    {
        public readonly string TransactionName;
        public readonly string InstanceName;

        public string ErrorMessage => $"InstanceTypeMismatchError (transaction identifier ({TransactionName}) does not match instance identifier ({InstanceName}))";
        public string BriefMessage => "InstanceTypeMismatch";

        public InstanceTypeMismatchError(string transactionName, string instanceName)
        {
            TransactionName = transactionName;
            InstanceName = instanceName;
        }
    }
}
