/*
 * Builds the inventory service from the local data manager and its data packet named "inventory",
 * so the service's Save writes back to the same packet the factory loaded.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class SimpleInventoryServiceFactory : IServiceFactory<SimpleInventoryService>
    {
        public SimpleInventoryService Construct(IDependencyInjector serviceLocator)
        {
            var localDataManager = serviceLocator.Get<LocalDataManager>();
            var data = localDataManager.GetDataPacket("inventory");
            return new SimpleInventoryService(localDataManager, data);
        }
    }
}
