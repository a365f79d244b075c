/*
 * Requirement on how much of one commodity is held, given as minimum and maximum amounts that are
 * JSON-serialized and exposed as quantities of the same type.
 */
using Telrotra.Utils.Parsing.JSON;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class CommodityRequirement : IRequirement
    {
        public CommodityType CommodityType
        {
            get { return commodityType; }
        }

        /// <summary>
        /// Built from the stored type so it can be compared with quantities of that type without
        /// Validate throwing.
        /// </summary>
        public CommodityQuantity MinimumQuantity
        {
            get { return new CommodityQuantity(commodityType, min); }
        }

        public CommodityQuantity MaximumQuantity
        {
            get { return new CommodityQuantity(commodityType, max); }
        }

        [JsonSerializeField]
        private CommodityType commodityType;
        /// <summary>
        /// Infinite defaults leave a side unbounded, so a requirement built with only a minimum
        /// accepts any larger amount.
        /// </summary>
        [JsonSerializeField]
        private float min = float.NegativeInfinity;
        [JsonSerializeField]
        private float max = float.PositiveInfinity;

        public CommodityRequirement() { }

        public CommodityRequirement(CommodityType commodity, float min = float.NegativeInfinity, float max = float.PositiveInfinity)
        {
            commodityType = commodity;
            this.min = min;
            this.max = max;
        }

        public override string ToString()
        {
            return GetType().Name + ": commodity type: " + this.commodityType + ", min: " + this.min + ", max: " + this.max;
        }
    }
}
