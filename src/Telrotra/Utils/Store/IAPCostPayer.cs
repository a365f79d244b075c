/*
 * Pays an IAPCost asynchronously. AttemptPayCost starts a coroutine that asks the IAP service to
 * purchase the product and waits frame by frame until the service calls back. It then reports a
 * TransactionResult, which carries an IAPUnavailableError on failure. The payer itself is the
 * coroutine context and is used both to start and to stop the coroutine.
 */
using System;
using System.Collections;
using Telrotra.Utils.Services;
using Telrotra.Utils.Store.Errors;
using Telrotra.Utils.Store.IAP;
using UnityEngine;

namespace Telrotra.Utils.Store
{	
	public class IAPCostPayer : ICostPayer<IAPCost>
	{
        private ICoroutineService coroutineService;
        private IAPService iapService;

        public IAPCostPayer(ICoroutineService coroutineService, IAPService iapService)
        {
            this.coroutineService = coroutineService;
            this.iapService = iapService;
        }

        public YieldInstruction AttemptPayCost(IAPCost cost, Action<TransactionResult> callback)
        {
            return coroutineService.StartCoroutine(PerformIAP(cost, callback), this);
        }

        private IEnumerator PerformIAP(IAPCost cost, Action<TransactionResult> callback)
        {
            bool ready = false;

            Action<bool> iapCallback = (success) =>
            {
                var result = new TransactionResult();
                if (!success) result.AddErrorObject(new IAPUnavailableError());
                callback(result);
                ready = true;
            };

            iapService.PurchaseProduct(cost.StoreIdentifier, iapCallback);

            // If the service answers synchronously inside PurchaseProduct, ready is already true
            // and the loop is skipped.
            while (!ready) { yield return null; }

            coroutineService.StopContext(this);
        }
	}
}
