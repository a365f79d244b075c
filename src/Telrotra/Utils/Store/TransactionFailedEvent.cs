/*
 * Carries the result of a failed transaction together with a callback that takes inventory,
 * transaction and result, plus an optional commodity instance that stays null unless the sender
 * passes one.
 */
using System;
using Telrotra.Utils.Data;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    /// <summary>
    /// An event that is sent out when a transaction fails.
    /// </summary>
    public class TransactionFailedEvent : TransactionEvent
    {
        public readonly CommodityInstance Instance;
        public readonly TransactionResult error;
        /// <summary>
        /// This class only stores the callback and never calls it itself.
        /// </summary>
        public readonly Action<Inventory, Transaction, TransactionResult> callback;

        public TransactionFailedEvent(Inventory context, Transaction transaction, TransactionResult error, Action<Inventory, Transaction, TransactionResult> callback, CommodityInstance instance = null)
            : base(context, transaction)
        {
            this.error = error;
            this.callback = callback;
            Instance = instance;
        }
    }
}
