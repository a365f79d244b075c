/*
 * Holds the transaction already running and the one refused because of it. Both must be non-null
 * whenever ErrorMessage is read, because it dereferences both identifiers.
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store.Errors
{
    public class MultipleTransactionsError : ErrorObject
    {
        public readonly Transaction RunningTransaction;
        public readonly Transaction FailedTransaction;

        public string ErrorMessage => $"MultipleTransactionsError (running transaction : {RunningTransaction.Identifier}, failed transaction: {FailedTransaction.Identifier})";
        public string BriefMessage => "MultipleTransactions";

        public MultipleTransactionsError(Transaction runningTransaction, Transaction failedTransaction)
        {
            RunningTransaction = runningTransaction;
            FailedTransaction = failedTransaction;
        }
    }
}
