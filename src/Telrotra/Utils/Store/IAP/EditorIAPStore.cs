/*
 * Simulates an in-app purchase store that has no backend. Initialize keeps the product array and
 * starts a coroutine. That coroutine waits a random delay, picks availability at random, and on
 * success writes a price string into each product before it calls the callback. Purchases and
 * restores always report false.
 */
using System;
using System.Collections;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Store.IAP
{
    public class EditorIAPStore : IIAPStore, IService
    {
        private bool isAvailable;
        private bool isInitializing;
        private Services.ICoroutineService coroutineService;
        private IAPStoreProduct[] products;

        public bool IsAvailable => isAvailable;

        public EditorIAPStore(Services.ICoroutineService coroutineService)
        {
            this.coroutineService = coroutineService;
        }

        public void Initialize(IAPStoreProduct[] products, Action<bool> callback)
        {
            // Only one initialization runs at a time. An overlapping call gets false at once,
            // while the first call keeps running and still fires its own callback.
            if (isInitializing)
            {
                LogUtil.Error("[Monetization]", this, "Attempting another Initialize() while still initializing, please wait.");
                callback(false);
            }
            else
            {
                isInitializing = true;
                // Availability stays false for the whole pending period, so IsAvailable cannot
                // report a stale success.
                isAvailable = false;
                this.products = products;

                var context = new object();
                coroutineService.StartCoroutine(DelayedInitialize(callback, context), context);
            }
        }

        private void SetFakePrices()
        {
            for (int i = 0; i < products.Length; i++)
            {
                // The price follows the array index: product 0 gets "$0.99", product 1 gets
                // "$1.99", and so on.
                products[i].UpdatePrice("$" + i + ".99");
            }
        }

        private IEnumerator DelayedInitialize(Action<bool> callback, object context)
        {
            // This is the float overload of Random.Range, so the delay is anywhere between 0 and 3
            // seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, 3f));

            isAvailable = GetRandomResult();

            // Cleared before the callback runs, so the callback may itself start a new Initialize.
            isInitializing = false;

            if (isAvailable)
            {
                SetFakePrices();
            }

            callback(isAvailable);
        }

        public void RestorePurchases(Action<bool> callback = null)
        {
            // This returns synchronously, and a null callback skips the result. No store is
            // behind it, so nothing was ever bought and nothing is restored.
            if (callback != null)
                callback(false);
        }

        private bool GetRandomResult()
        {
            // The int overload excludes 10, so draws 0 to 8 succeed. That is 9 of 10 draws, about
            // 90%.
            return UnityEngine.Random.Range(0, 10) <= 8;
        }

        public void PurchaseProduct(IAPStoreProduct product, Action<bool> callback)
        {
            // The product is ignored. No store is behind it, so after a random delay the
            // purchase is always refused: nothing is paid.
            coroutineService.StartCoroutine(FakeCallback(callback), this);
        }

        private IEnumerator FakeCallback(Action<bool> callback)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, 3f));

            callback(false);
        }
    }
}
