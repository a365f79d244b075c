/*
 * Carries the result of a completed transaction alongside the inventory and transaction passed to
 * the base event.
 */
using Telrotra.Utils.Data;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class TransactionSuccesfulEvent : TransactionEvent
    {
        public readonly TransactionResult Result;
        
        public TransactionSuccesfulEvent(Inventory context, Transaction transaction, TransactionResult result)
            : base(context, transaction)
        {
            Result = result;
        }
    }
}
