/*
 * Holds the product list and an IIAPStore, starts the store once, and answers price and purchase
 * requests by matching store identifiers against that list. If the store fails to initialize while
 * the ping server reports no connection, it waits for the next connection status change. If that
 * change reports a connection, it initializes the store again. IAPAvailable stays false until
 * Initialize has been called.
 */
using System;
using System.Text;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Store.IAP
{
    public class IAPService : IService
    {
        private bool hasBeenInitialized;
        private IIAPStore store;
        private IPingServer pingServer;

        private IAPStoreProduct[] products;
        public bool IAPAvailable { get => hasBeenInitialized && store.IsAvailable; }

        public IAPService(IAPStoreProduct[] products, IIAPStore store, IPingServer pingServer)
        {
            this.products = products;
            this.pingServer = pingServer;
            this.store = store;
        }

        public void Initialize()
        {
            // Only the first call does anything. A failed store start is retried only through the
            // connection handler, never by calling this again.
            if (hasBeenInitialized) return;
            hasBeenInitialized = true;

            var productNames = new StringBuilder();
            productNames.AppendLine();
            foreach (var p in products)
            {
                productNames.AppendLine(p.StoreIdentifier);
            }

            store.Initialize(products, OnStoreInitialized);
        }

        public string GetPrice(Transaction transaction, Inventory context)
        {
            // Resolves the first IAP cost of the transaction's current buyable tier to a store
            // identifier and then to a product. The result is "?" whenever no product matches.
            return GetPrice(GetStoreIdentifier(transaction, context));
        }

        public string GetPrice(string storeIdentifier)
        {
            return GetPrice(GetProduct(storeIdentifier));
        }

        /// <summary>
        /// Linear search. With duplicate identifiers the first product wins, and an unknown
        /// identifier gives null.
        /// </summary>
        public IAPStoreProduct GetProduct(string storeIdentifier)
        {
            foreach (var product in products)
            {
                if (product.StoreIdentifier == storeIdentifier)
                {
                    return product;
                }
            }

            return null;
        }

        public void PurchaseProduct(string storeIdentifier, Action<bool> callback)
        {
            var product = GetProduct(storeIdentifier);
            // An unknown product or an unavailable store both answer false synchronously. Only in
            // the remaining case does the store decide the result.
            if (product == null)
            {
                callback(false);
                return;
            }
            if (store.IsAvailable)
            {
                store.PurchaseProduct(product, callback);
            }
            else
            {
                callback(false);
            }
        }

        private string GetPrice(IAPStoreProduct product)
        {
            if (product == null)
            {
                return "?";
            }
            return product.Price;
        }

        private void OnStoreInitialized(bool success)
        {
            // Removing the handler before adding it keeps at most one subscription, however many
            // failures arrive while offline. A failure while the ping server reports a connection
            // schedules no retry.
            if (!success && !success && !pingServer.HasConnection)
            {
                pingServer.ConnectionStatusChangedEvent -= OnConnectionStatusChangedEvent;
                pingServer.ConnectionStatusChangedEvent += OnConnectionStatusChangedEvent;
            }
        }

        private void OnConnectionStatusChangedEvent(IPingServer instance, bool hasConnection)
        {
            // The handler unsubscribes on the first status change it sees. A report of no
            // connection ends the retry. A failed re-initialization may subscribe again through
            // OnStoreInitialized.
            instance.ConnectionStatusChangedEvent -= OnConnectionStatusChangedEvent;
            if (hasConnection)
            {
                store.Initialize(products, OnStoreInitialized);
            }
        }

        private string GetStoreIdentifier(Transaction transaction, Inventory context)
        {
            var iap = GetIAPCost(transaction, context);
            if (iap == null)
            {
                return string.Empty;
            }
            return iap.StoreIdentifier;
        }

        private IAPCost GetIAPCost(Transaction transaction, Inventory context)
        {
            // Takes the first IAPCost among the costs of the current buyable tier. It stays null
            // when the tier has none, or when there is no buyable tier and the cost list is empty.
            IAPCost iap = null;
            var costs = transaction.GetCosts(context);
            if (costs != null)
            {
                foreach (var c in costs)
                {
                    if (c is IAPCost)
                    {
                        iap = c as IAPCost;
                        break;
                    }
                }
            }

            return iap;
        }
    }
}
