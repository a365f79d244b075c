/*
 * Cost paid in a commodity, stored as a single JSON-serialized CommodityQuantity whose type and
 * amount are also exposed separately.
 */
using Telrotra.Utils.Parsing.JSON;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class CommodityCost : ICost
    {
        [JsonSerializeField]
        private CommodityQuantity quantity;

        public CommodityQuantity Quantity 
        {
            get { return quantity; }
        }

        public CommodityType CommodityType
        {
            get { return quantity.Type; }
        }

        public float Value
        {
            get { return quantity.Quantity; }
        }

        public CommodityCost(CommodityType quantityType, float amount)
        {
            this.quantity = new CommodityQuantity(quantityType, amount);
        }

        public CommodityCost(CommodityQuantity quantity)
        {
            this.quantity = quantity;
        }

        /// <summary>
        /// Leaves quantity at the struct default until OverrideCost or deserialization fills it.
        /// </summary>
        public CommodityCost() { }

        /// <summary>
        /// Replaces the whole quantity, so the commodity type can change along with the amount.
        /// </summary>
        public void OverrideCost(CommodityQuantity newCost)
        {
            this.quantity = newCost;
        }

        public override string ToString()
        {
            return GetType().Name + ": commodity type: " + CommodityType + ", value: " + Value;
        }
    }
}
