/*
 * Float reference that reads the current amount of one commodity from an inventory on every
 * access, so it reflects later changes instead of holding a snapshot.
 */
using Telrotra.Utils.Data;

namespace Telrotra.Utils.Store
{
    public struct CommodityReference : IFloatReference
    {
        public float Value
        {
            get { return inventory.GetCommodityQuantity(commodityType).Quantity; }
        }

        private readonly CommodityType commodityType;
        private readonly Inventory inventory;

        public CommodityReference(CommodityType type, Inventory inventory)
        {
            this.commodityType = type;
            this.inventory = inventory;
        }
    }
}
