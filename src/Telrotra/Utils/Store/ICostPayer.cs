/*
 * Pays a cost of type T, returning a YieldInstruction a coroutine can wait on and passing the
 * TransactionResult to the callback.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.Store {
    public interface ICostPayer<T> where T : ICost {

        YieldInstruction AttemptPayCost(T cost, Action<TransactionResult> callback);
    }
}
