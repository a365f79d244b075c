using System;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Config;
using Telrotra.Utils.Data;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    /// <summary>
    /// An instancer represents an Inventory that is tied to a 'Transaction'.
    /// This is used in lootboxes to separate the contents of the lootbox from the inventory until the lootbox has been opened.
    /// </summary>
    public class CommodityInstance : Inventory
    {
        private const string CUSTOM_DATA_NAME = "customData";
        private const string UNIQUE_ID_NAME = "uid";
        private const string INSTANCE_ID_NAME = "instanceIdentifier";
        
        /// <summary>
        /// This is the same container handed to the base Inventory, so instance keys and commodity
        /// quantities share one container.
        /// </summary>
        public readonly DataContainer Data;
        public readonly Transaction AssociatedTransaction;
        public CommodityType CommodityType { get { return new CommodityType(Data.GetString(INSTANCE_ID_NAME, "")); } }
        public string InstanceIdentifier { get { return Data.GetString(UNIQUE_ID_NAME, ""); } }


        /// <summary>
        /// Use this for a new instance: it writes the commodity identifier and a fresh GUID into
        /// the data. The other constructor writes nothing and reads whatever is already stored.
        /// </summary>
        public CommodityInstance(Transaction transaction, CommodityType identifier, LocalDataManager localDataManager, DataContainer inventoryData) : base(localDataManager, inventoryData)
        {
            AssociatedTransaction = transaction;
            Data = inventoryData;
            Data.Set(INSTANCE_ID_NAME, identifier.Identifier);
            Data.Set(UNIQUE_ID_NAME, Guid.NewGuid().ToString());
        }

        public CommodityInstance(Transaction transaction, LocalDataManager localDataManager, DataContainer inventoryData) : base(localDataManager, inventoryData)
        {
            AssociatedTransaction = transaction;
            Data = inventoryData;
        }


        public DataContainer CustomData { get { return Data.GetDataContainer(CUSTOM_DATA_NAME, new DataContainer()); } }

		/// <summary>
		/// Returns the stats related to this instance based on the <see cref="Transaction"/>'s "stats" <see cref="Tag"/>
		/// </summary>
		public IEnumerable<CommodityQuantity> Stats
        {
            get
            {
                if (AssociatedTransaction == null) return new List<CommodityQuantity>();
                return AssociatedTransaction.GetStats(this);
            }
        }

        /// <summary>
        /// Returns the stats related for this instance with a given <see cref="CommodityType"/>
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public CommodityQuantity GetStat(CommodityType type)
        {
            // Sums every stat of the matching type, starting from zero. Two entries of 5 give 10,
            // and no match gives 0.
            var result = new CommodityQuantity(type, 0);
            foreach(var stat in Stats)
            {
                if (stat.Type == type) result += stat;
            }

            return result;
        }

        public IEnumerable<CommodityQuantity> GetStats(Tag tag)
		{
			var stats = Commodities.GetCommodityTypesByTag(tag);
            foreach (var stat in stats)
            {
                var quantity = GetStat(stat);
                // Only positive totals are yielded; stat types summing to zero or less are
                // skipped.
                if (quantity.Quantity > 0)
                    yield return quantity;
            }
		}

		/// <summary>
		/// Reads the identifier from raw data, without building an instance.
		/// </summary>
		public static string GetCommodityIdentifier(DataContainer inventoryData)
		{
			return inventoryData.GetString(INSTANCE_ID_NAME); ;
        }
    }
}
