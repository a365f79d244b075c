/*
 * Declares an in-app purchase store that is initialized with a product array, then buys or
 * restores products, reporting each result through a bool callback; the restore callback may be
 * left out.
 */
using Telrotra.Utils.Services;
using System;

namespace Telrotra.Utils.Store.IAP {

    public interface IIAPStore : IService {

        bool IsAvailable { get; }

        void Initialize (IAPStoreProduct[] products, Action<bool> callback);
        void PurchaseProduct (IAPStoreProduct product, Action<bool> callback);
        void RestorePurchases(Action<bool> callback = null);
    }
}
