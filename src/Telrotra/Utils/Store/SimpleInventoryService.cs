/*
 * Makes an Inventory usable as a service; it adds no behaviour of its own and passes both
 * constructor arguments straight to the base.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class SimpleInventoryService : Inventory, IService
    {
        public SimpleInventoryService(LocalDataManager localDataManager, IDataContainer data) : base(localDataManager, data)
        { }
    }
}
