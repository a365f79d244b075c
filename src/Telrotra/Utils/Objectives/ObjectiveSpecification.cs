namespace Telrotra.Utils.Objectives
{
    using System;
    using System.Collections.Generic;

    using Telrotra.Utils.Extensions;
    using Telrotra.Utils.Parsing.JSON;
    using Telrotra.Utils.Store;

    /// <summary>
    /// One objective as the configuration JSON describes it: the Objective subclass that tracks it
    /// (its full type name), the progress that completes it and the commodities it awards. The
    /// schedulers number the specifications when they read them.
    /// </summary>
    [Serializable]
    public class ObjectiveSpecification
    {
        [JsonSerializeField]
        private string objective = "";

        [JsonSerializeField]
        private float target = 1f;

        [JsonSerializeField]
        private List<CommodityQuantity> rewards = new List<CommodityQuantity>();

        public int UniqueIdentifier { get; set; }

        /// <summary>
        /// Null when no loaded type has the configured name.
        /// </summary>
        public Type Objective => objective.LoadType();

        public float Target => target;

        public IEnumerable<CommodityQuantity> Rewards => rewards;
    }
}
