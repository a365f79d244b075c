/*
 * Holds the list of purchasable transactions and answers lookups over it by identifier, tag,
 * benefit or commodity instance. The JSON parser fills the list through the serialized inventory
 * field. AggregateInventory appends transactions from another source, and ApplyTransactionRules
 * then patches tier costs and benefits in place from configured rules, so a rule can only reach
 * transactions already merged in. Lookups scan the live list in order, and the single-result
 * lookups return the first match, so when identifiers repeat the earliest entry wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telrotra.Utils.Config;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Parsing;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    /// <summary>
    /// The catalog service is merely a store for all transactions. These are read in from JSON.
    /// </summary>
    public class CatalogService : IEnumerable<Transaction>, IService
    {
        /// <summary>
        /// The JSON parser fills this field by name; it is the only storage of the catalog, and
        /// every enumeration and lookup reads it directly.
        /// </summary>
        [Telrotra.Utils.Parsing.JSON.JsonSerializeField]
        private List<Transaction> inventory = new List<Transaction>();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Enumerates the backing list itself, so adding transactions while a caller is still
        /// iterating makes List&lt;T&gt; throw.
        /// </summary>
        public IEnumerator<Transaction> GetEnumerator()
        {
            return inventory.GetEnumerator();
        }

        public IEnumerable<Transaction> Inventory { get { return inventory; } }

        /// <summary>
        /// Add all transactions to the catalog.
        /// </summary>
        /// <param name="catalogID">ID for the catalog these transactions were registered in.</param>
        public void AggregateInventory(string catalogID, IEnumerable<Transaction> aggregateInventory)
        {
            // Each incoming transaction is compared only with those already held, not with others
            // in the same batch, so a duplicate inside one batch goes unreported. Reported
            // duplicates are still appended below, and FindTransactionByIdentfier then returns the
            // earlier one.
            foreach (var transaction in aggregateInventory)
            {
                foreach (var oldTransaction in this.inventory)
                {
                    if (transaction.Identifier == oldTransaction.Identifier)
                        LogUtil.Error("[Data]", this, "Found duplicate transaction with identifier: " + transaction.Identifier + " in catalog " + catalogID + ". Please check if the same transaction was not added in multiple JSON files!");
                }
            }

            this.inventory.AddRange(aggregateInventory);
        }

        /// <summary>
        /// Given a list of rules, this looks for rules with the transaction tag in the metadata and tries to parse the data in these rules to patch/overwrite transactions in the catalogue.
        /// </summary>
        public void ApplyTransactionRules(Rule[] rules)
        {
            // Rules are applied in array order, and each failure is logged and skipped with
            // continue, so one bad rule never stops the rest; two rules aimed at the same slot
            // leave the later value.
            foreach (Rule rule in rules)
            {
                if (!rule.Tags.Contains("transaction"))
                {
                    LogUtil.Error("[Data]", this, "Attempting to parse rule with key " + rule.Key + " but it has no transaction tag!");
                    continue;
                }

                // An integer rule overrides an amount and a dropdown rule overrides a commodity
                // type, as chosen where typeOrAmount is set below.
                if (rule.Type != "dropdown" && rule.Type != "integer")
                {
                    LogUtil.Error("[Data]", this, "Attempting to parse rule with key " + rule.Key + " but it has an invalid type value: " + rule.Type);
                    continue;
                }

                // Missing metadata keys fall back to defaults that the checks below reject: -1
                // fails the index bounds tests and IsNullOrEmpty catches a missing ID.
                string transactionID = rule.MetaData.GetString("transactionID", "");
                int tierIndex = rule.MetaData.GetInt("tier", -1);
                string costOrBenefit = rule.MetaData.GetString("costOrBenefit", "");
                int CBIndex = rule.MetaData.GetInt("index", -1);
                string typeOrAmount = rule.Type == "integer" ? "amount" : "type";

                if (string.IsNullOrEmpty(transactionID))
                {
                    LogUtil.Error("[Data]", this, "Attempting to parse transaction rule with key " + rule.Key + " but it has no transactionID!");
                    continue;
                }

                Transaction transaction = FindTransactionByIdentfier(transactionID);

                if (transaction == null)
                {
                    LogUtil.Error("[Data]", this, "Could not find transaction with ID: " + transactionID + " for rule with key: " + rule.Key);
                    continue;
                }

                // Tier and cost or benefit indices are zero-based and are checked against the
                // current counts; for example, a transaction with two tiers accepts tier 0 or 1,
                // and tier 2 is logged and skipped.
                if (tierIndex < 0 || transaction.Tiers.Count() <= tierIndex)
                {
                    LogUtil.Error("[Data]", this, "Could not find tier " + tierIndex + " for rule with key: " + rule.Key + " in transaction: " + transaction);
                    continue;
                }

                // Tiers is only enumerable, so it is copied into a list in order to pick the tier
                // by position.
                Tier tier = new List<Tier>(transaction.Tiers)[tierIndex];

                // check if we are replacing a cost or benefit
                if (costOrBenefit == "cost")
                {
                    // Only costs of type CommodityCost are indexed, so the index counts among
                    // those alone. For example, an integer rule with tier 1, cost, index 0 and
                    // IntValue 50 sets the first CommodityCost of the second tier to 50 and keeps
                    // its commodity type.
                    List<CommodityCost> costs = new List<CommodityCost>(tier.GetCosts<CommodityCost>());
                    if (CBIndex < 0 || costs.Count <= CBIndex)
                    {
                        LogUtil.Error("[Data]", this, "Could not find cost with index " + CBIndex + " on tier " + tierIndex +" for rule with key: " + rule.Key + " in transaction: " + transaction);
                        continue;
                    }

                    if (typeOrAmount == "type")
                    {
                        // The rule's string value is looked up as a commodity name; an unknown
                        // name is logged and the rule is skipped without touching the cost.
                        CommodityType newCommodityType = Commodities.GetCommodityTypeByName(rule.StringValue, out bool foundCommodity);
                        if (!foundCommodity)
                        {
                            LogUtil.Error("[Data]", this, "Could not find commodity type " + rule.StringValue + " for rule with key: " + rule.Key);
                            continue;
                        }
                        // Keeps the existing amount and swaps only the commodity type.
                        costs[CBIndex].OverrideCost(new CommodityQuantity(newCommodityType, costs[CBIndex].Value));
                    }
                    else if (typeOrAmount == "amount")
                    {
                        costs[CBIndex].OverrideCost(new CommodityQuantity(costs[CBIndex].CommodityType, rule.IntValue));
                    }
                    else
                    {
                        LogUtil.Error("[Data]", this, "Invalid typeOrAmount: " + typeOrAmount + " defined for rule with key: " + rule.Key);
                        continue;
                    }
                }
                else if (costOrBenefit == "benefit")
                {
                    List<CommodityQuantity> benefits = new List<CommodityQuantity>(tier.GetBenefits());
                    if (CBIndex < 0 || benefits.Count <= CBIndex)
                    {
                        LogUtil.Error("[Data]", this, "Could not find benefit with index " + CBIndex + " on tier " + tierIndex +  " for rule with key: " + rule.Key + " in transaction: " + transaction);
                        continue;
                    }
                    // Kept so that its type or quantity can be carried into the replacement
                    // benefit.
                    var currentBenefit = benefits[CBIndex];
                    if (typeOrAmount == "type")
                    {

                        CommodityType newCommodityType = Commodities.GetCommodityTypeByName(rule.StringValue, out bool foundCommodity);
                        if (!foundCommodity)
                        {
                            LogUtil.Error("[Data]", this, "Could not find commodity type " + rule.StringValue + " for rule with key: " + rule.Key);
                            continue;
                        }

						// The benefit is replaced by removing the current entry and adding a new
						// CommodityQuantity rather than being edited in place; AddBenefit decides
						// where the new entry ends up in the tier's benefits.
						tier.RemoveBenefit(currentBenefit);
                        tier.AddBenefit(new CommodityQuantity(newCommodityType, currentBenefit.Quantity));
                    }
                    else if (typeOrAmount == "amount")
                    {
						tier.RemoveBenefit(currentBenefit);
						tier.AddBenefit(new CommodityQuantity(currentBenefit.Type, rule.IntValue));
                    }
                    else
                    {
                        LogUtil.Error("[Data]", this, "Invalid typeOrAmount: " + typeOrAmount + " defined for rule with key: " + rule.Key);
                        continue;
                    }
                }
                else
                {
                    LogUtil.Error("[Data]", this, "Invalid costOrBenefit: " + costOrBenefit + " defined for rule with key: " + rule.Key);
                    continue;
                }
            }
        }


        public Transaction FindTransactionByIdentfier(string identfier)
        {
            // Returns the first transaction whose identifier equals the argument, or null when
            // none does.
            return inventory.Where(t => t.Identifier == identfier).FirstOrDefault();
        }

        public Transaction FindTransaction(params Tag[] tags)
        {
            // Returns the first transaction FindTransactions yields, in catalog order, or null
            // when that list is empty.
            var transactionsList = new List<Transaction>(FindTransactions(tags));

            if (transactionsList.Count < 1)
                return null;

            return transactionsList[0];
        }

        public Transaction FindTransactionWithTagsAndBenefits(IEnumerable<Tag> tags, IEnumerable<CommodityQuantity> commodities)
        {
            var transactions = FindTransactionsWithTagsAndBenefits(tags, commodities);
            if (transactions == null || transactions.Count == 0)
                return null;
            else return transactions[0];
        }

        /// <summary>
        /// A null or empty tag set skips tag filtering. A transaction is then added once, at its
        /// first tier whose benefits pass HasBenefits, and break stops later tiers from adding it
        /// again. With commodities null the first tier always qualifies, so a transaction with no
        /// tiers is never returned, even when both filters are null.
        /// </summary>
        public List<Transaction> FindTransactionsWithTagsAndBenefits(IEnumerable<Tag> tags = null, IEnumerable<CommodityQuantity> commodities = null)
        {
            var result = new List<Transaction>();
            foreach (var transaction in inventory)
            {
                if (tags != null && tags.Any())
                { 
                    if (!transaction.HasTags(tags))
                        continue;
                }
                foreach (var tier in transaction.Tiers)
                {
                    if (commodities != null)
                    {
                        if (!tier.HasBenefits(commodities))
                            continue;
                    }

                    result.Add(transaction);
                    break;
                }
            }

            return result;
        }
        public List<Transaction> FindTransactions(IEnumerable<Tag> tags)
        {
            // A null tag set returns the backing list itself rather than a new list, so a caller
            // that changes the result changes the catalog.
            if (tags == null)
                return inventory;

            var transactions = new List<Transaction>();

            foreach (var transaction in inventory)
            {
                if (transaction.HasTags(tags))
                    transactions.Add(transaction);
            }

            return transactions;
        }

        public Transaction FindTransactionForInstance(CommodityInstance ci)
        {
            foreach (var transaction in inventory)
            {
                // Matches the instance's commodity type identifier against each transaction
                // identifier and returns the first equal one, or null after the loop.
                if (ci.CommodityType.Identifier == transaction.Identifier)
                {
                    return transaction;
                }
            }

            return null;
        }

        /// <summary>
        /// Find the transactions that have the given set of tags.
        /// </summary>
        public List<Transaction> FindTransactions(params Tag[] tags)
        {
            // The cast selects the IEnumerable overload; without it the call would resolve back to
            // this params method and recurse.
            return FindTransactions((IEnumerable<Tag>)tags);
        }

        #region Debug
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Catalog:");
            // Each transaction's text is appended right after the previous one with no separator.
            for (int i = 0; i < inventory.Count; i++)
            {
                sb.Append(inventory[i].ToString());
            }
            return sb.ToString();
        }
        #endregion
    }
}
