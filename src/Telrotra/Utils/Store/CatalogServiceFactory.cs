/*
 * Builds the catalog service by deserializing the store catalog and item catalog JSON obtained
 * from the config data manager. It appends the item catalog's transactions to the store catalog
 * and then applies each rule tagged "transaction" from the rules service. Merging comes first so
 * that rules can also patch transactions that came from the item catalog.
 */
using Telrotra.Utils.Config;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Parsing;
using UnityEngine;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Store
{
    public class CatalogServiceFactory : IServiceFactory<CatalogService>
    {
        public  CatalogService Construct(IDependencyInjector serviceLocator)
        {
            const string storeCatalogFileName = "StoreCatalog.json";
            const string itemCatalogFileName = "ItemCatalog.json";

            var configDataManagerService = serviceLocator.Get<ConfigDataManagerService>();
            var storeJSON = configDataManagerService.GetJSONStringForFileName(storeCatalogFileName);
            var itemJson = configDataManagerService.GetJSONStringForFileName(itemCatalogFileName);

            CatalogService storeCatalogService = Telrotra.Utils.Parsing.JSON.JSON.ToObject<CatalogService>(storeJSON);
            CatalogService aggregateCatalogService = Telrotra.Utils.Parsing.JSON.JSON.ToObject<CatalogService>(itemJson);

            // The item catalog's file name serves as the catalog ID in duplicate warnings.
            storeCatalogService.AggregateInventory(itemCatalogFileName, aggregateCatalogService);

            var rulesService = serviceLocator.Get<RulesService>();
            var transactionRules = rulesService.GetRulesWithAnyTags("transaction");

            storeCatalogService.ApplyTransactionRules(transactionRules);

            return storeCatalogService;
        }
    }
}
