/*
 * Keeps a persisted map from commodity identifier to float quantity, a per-transaction purchase
 * counter and a list of instanced transactions. Both maps are drawn from a data packet that Save
 * hands to the local data manager. Quantity changes go through AddCommodityQuantity or
 * SubtractCommodityQuantity, which store the new value and then raise
 * CommodityQuantityChangedEvent with the old and new amounts. Reading any commodity first creates
 * a zero entry for it, so reads grow the stored key set. TakeAllFromInventory moves another
 * inventory's contents here and clears the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.Config;
using Telrotra.Utils.Data;
using Telrotra.Utils.Logging;

namespace Telrotra.Utils.Store
{
    /// <summary>
    /// A class that contains a collection of commodity quantities.
    /// You can get commodities by making use of the <see cref="Tag"/> class.
    /// 
    /// The inventory class also makes use of JsonSerialization.
    /// This allows you save the contents of the inventory to a certain format.
    /// </summary>
    public class Inventory : IInventory
    {
        public delegate void CommodityQuantityChangedHandler(Inventory instance, CommodityType type, float oldValue, float newValue, Tier tier);

        private LocalDataManager dataManager;
        private DataPacket dataPacket;
        private DataContainer commodityData;
        protected List<Transaction> instancedTransactions;
        private DataContainer transactionData;

        public event CommodityQuantityChangedHandler CommodityQuantityChangedEvent = (instance, type, oldValue, newValue, tier) => { }; //empty placeholder to prevent null checks

        public Inventory(LocalDataManager localDataManager, IDataContainer data)
        {
            dataManager = localDataManager;
            // The data must be a DataPacket because Save passes it to the data manager; any other
            // IDataContainer makes this cast throw InvalidCastException.
            dataPacket = (DataPacket)data;
            commodityData = data.GetDataContainer("commodityQuantities", new DataContainer());
            transactionData = data.GetDataContainer("transactionData", new DataContainer());
            instancedTransactions = new List<Transaction>();
        }

        public void SetCommodityQuantity(CommodityQuantity quantity)
        {
            // Works as subtract-then-add, so listeners get two events: holding 30 and setting 50
            // reports 30 to 0 and then 0 to 50, both with a null tier.
            EnsureExistence(quantity.Type);
            SubtractCommodityQuantity(GetCommodityQuantity(quantity.Type));
            AddCommodityQuantity(quantity);
        }


        public CommodityQuantity GetCommodityQuantity(CommodityType commodityType)
        {
            EnsureExistence(commodityType);
            // EnsureExistence has just stored 0 for an unknown type, so a missing commodity reads
            // as 0 and not the -1 fallback.
            return new CommodityQuantity(commodityType, commodityData.GetFloat(commodityType.Identifier, -1));
        }

        public void AddCommodityQuantity(CommodityType commodityType, float amount, Tier relatedTier = null)
        {
            AddCommodityQuantity(new CommodityQuantity(commodityType, amount), relatedTier);
        }

        public void AddInstancedTransaction(Transaction t)
        {
            // Only transactions marked as instanced are recorded, and one already in the list is
            // not added twice.
            if (!t.IsInstanced) return;
            if (instancedTransactions.Contains(t))
            {
                return;
            }
            instancedTransactions.Add(t);
        }

        public bool HasInstancedTransaction(string transactionIdentifier)
        {
            foreach(var instance in instancedTransactions)
            {
                if (instance.Identifier == transactionIdentifier)
                    return true;
            }
            
            return false;
        }

        public void AddCommodityQuantity(CommodityQuantity quantity)
        {
            AddCommodityQuantity(quantity, null);
        }
        public void AddCommodityQuantity(CommodityQuantity quantity, Tier relatedTier)
        {
            EnsureExistence(quantity.Type);
            var old = new CommodityQuantity(quantity.Type, commodityData.GetFloat(quantity.Type.Identifier, -1));
            var newQuantity = new CommodityQuantity(old.Type, old.Quantity + quantity.Quantity);
            commodityData.Set(quantity.Type.Identifier, newQuantity.Quantity);

            // The event fires after the new value is stored, so handlers that read the inventory
            // see the updated amount.
            CommodityQuantityChangedEvent(this, quantity.Type, old.Quantity, newQuantity.Quantity, relatedTier);
        }

        public void SubtractCommodityQuantity(CommodityType commodityType, float amount, Tier relatedTier = null)
        {
            SubtractCommodityQuantity(new CommodityQuantity(commodityType, amount), relatedTier);
        }

        public void SubtractCommodityQuantity(CommodityQuantity quantity, Tier relatedTier = null)
        {
            EnsureExistence(quantity.Type);
            var old = new CommodityQuantity(quantity.Type, commodityData.GetFloat(quantity.Type.Identifier, -1));
            // Quantities are not clamped, so subtracting more than is held leaves a negative
            // value.
            var newQuantity = new CommodityQuantity(old.Type, old.Quantity - quantity.Quantity);
            commodityData.Set(quantity.Type.Identifier, newQuantity.Quantity);

            CommodityQuantityChangedEvent(this, quantity.Type, old.Quantity, newQuantity.Quantity, relatedTier);
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var key in commodityData.GetKeys())
            {
                var value = commodityData.GetFloat(key, -1);
                sb.Append(string.Format("{0} : {1}", key, value));
                sb.Append("\n");
            }

            return string.Format(sb.ToString());
        }

        public void LogTransaction(string transactionIdentifier)
        {
            // Adds one to the count for the identifier; the count is stored as a float and starts
            // from 0.
            transactionData.Set(transactionIdentifier, transactionData.GetFloat(transactionIdentifier, 0) + 1);
        }

        public int GetTotalTransactionsWithIdentifier(string transactionIdentifier)
        {
            // An identifier not seen before gets a stored count of 0, so this read also adds a
            // key.
            if (!transactionData.ContainsKey(transactionIdentifier))
            {
                transactionData.Set(transactionIdentifier, 0);
            }
            return transactionData.GetInt(transactionIdentifier);
        }


        /// <summary>
        /// This is a lazy iterator: it runs only when enumerated, and then stores an entry for each
        /// tagged commodity type through GetCommodityQuantity, while yielding only positive
        /// quantities.
        /// </summary>
        public IEnumerable<CommodityQuantity> GetCommoditiesWithTag(Tag t)
        {
            var commodityList = Commodities.GetCommodityTypesByTag(t);
            foreach (var commodity in commodityList)
            {
                var quantity = GetCommodityQuantity(commodity);
                if (quantity.Quantity > 0)
                    yield return quantity;
            }
        }

        public virtual void TakeAllFromInventory(Inventory i)
        {
            // Each source quantity is added here and raises change events on this inventory. The
            // source's Clear then raises one event per key, dropping each to 0. Instanced
            // transactions are merged here without duplicates.
            foreach (var key in i.commodityData.GetKeys())
            {
                AddCommodityQuantity(i.GetCommodityQuantity(new CommodityType(key)));
            }
            foreach (var tr in i.instancedTransactions)
            {
                AddInstancedTransaction(tr);
            }
            i.Clear();
            i.instancedTransactions.Clear();
        }

        public void Save()
        {
            // Persists the packet received at construction through the data manager.
            dataManager.Save(dataPacket);
        }


        private void EnsureExistence(CommodityType commodityType)
        {
            if (!commodityData.ContainsKey(commodityType.Identifier))
            {
                commodityData.Set(commodityType.Identifier, 0f);
            }
        }

        protected void Clear()
        {
            // Quantities are captured before the data is cleared, so each event can report the old
            // amount; the events then report 0 with a null tier.
            List<CommodityQuantity> q = new List<CommodityQuantity>();
            foreach (var key in commodityData.GetKeys())
            {
                q.Add(GetCommodityQuantity(new CommodityType(key)));
            }
            commodityData.Clear();
            foreach (var c in q)
            {
                CommodityQuantityChangedEvent(this, c.Type, c.Quantity, 0, null);
            }
            instancedTransactions.Clear();
        }
    }
}
