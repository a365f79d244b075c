/*
 * Declares an inventory that reads and adds commodity quantities by type and can save itself.
 */
using UnityEngine;

namespace Telrotra.Utils.Store {
    public interface IInventory {
        
        CommodityQuantity GetCommodityQuantity(CommodityType commodityType);
        void AddCommodityQuantity(CommodityQuantity quantity);
        void Save();
    }
}
