/*
 * Builds the IAPService from three services in the locator. Each IAPCost in each tier of each
 * catalog transaction becomes a store product. The CatalogService itself is enumerated as the list
 * of transactions.
 */
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Server;

namespace Telrotra.Utils.Store.IAP
{
    public class IAPServiceFactory : IServiceFactory<IAPService>
    {
        public IAPService Construct(IDependencyInjector serviceLocator)
        {
            var pingServer = serviceLocator.Get<IPingServer>();
            var catalogService = serviceLocator.Get<CatalogService>();
            var store = serviceLocator.Get<IIAPStore>();
            return new IAPService(GetAllIAPProducstFromTransactions(catalogService), store, pingServer);
        }

        private IAPStoreProduct[] GetAllIAPProducstFromTransactions(IEnumerable<Transaction> transactions)
        {
            List<IAPStoreProduct> products = new List<IAPStoreProduct>();
            foreach (var transaction in transactions)
            {
                foreach (var tier in transaction.Tiers)
                {
                    // Duplicates are kept: an identifier used in two tiers produces two products,
                    // and IAPService.GetProduct returns the first.
                    foreach (IAPCost cost in tier.GetCosts<IAPCost>())
                    {
                        products.Add(new IAPStoreProduct(cost.IsConsumable, cost.StoreIdentifier));
                    }
                }
            }
            return products.ToArray();
        }
    }
}
