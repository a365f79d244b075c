using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telrotra.Utils.Parsing.JSON;

namespace Telrotra.Utils.Store {

	/// <summary>
	/// - hack for JSON.net to parse correctly. Use List (container), do not use c# arrays!!
	/// </summary>
	public class Transaction {
		public string Identifier { get { return identifier; } }
		[JsonSerializeField] protected string identifier;
		/// <summary>
		/// - Can be multiple transactions of the same exact LocalConfig, each transaction will have a unique ID.
		/// </summary>
		public bool IsInstanced { get { return isInstanced; } }
		[JsonSerializeField] protected bool isInstanced;
		public IEnumerable<Tag> Tags { get { return tags; } private set { tags = new List<Tag>(value); } }
		[JsonSerializeField] protected List<Tag> tags = new List<Tag>();
		/// <summary>
		/// - Temporal Data
		/// </summary>
		public IEnumerable<Tier> Tiers { get { return tiers; } }
		[JsonSerializeField] protected List<Tier> tiers;
		public int TotalNumberOfTiers { get { return tiers.Count; } }
		public int GetTierIndex(Inventory inventory) {
			// Purchases so far select the tier. Once a repeating tier is reached, the index stays
			// on it. With tiers A, B, C where only C repeats: 0, 1 and 2 purchases give 0, 1 and
			// 2, and 3 or more purchases still give 2.
			var buyCount = inventory.GetTotalTransactionsWithIdentifier(identifier);
			for(int i = 0; i < buyCount; i++) {
				//- the index of the end call only, is set as Repeats
				if(tiers[i].Repeats) {
					return i;
				}
			}

			// Without a repeating tier this can equal or pass the tier count, which callers treat
			// as maxed.
			return buyCount;
		}
		/// <summary>
		/// - The tier to fulfill, if unbuyable
		/// </summary>
		public Tier GetCurrentTier(Inventory inventory) {
			if(tiers == null || tiers.Count == 0) {
				return null;
			}

			var index = GetTierIndex(inventory) - 1;
			if(index < 0) {
				return null;
			}

			return tiers[index];
		}
		/// <summary>
		/// - The tier to fulfill. Buyable if requirements are met
		/// </summary>
		public Tier GetCurrentBuyableTier(Inventory inventory) {
			if(tiers == null || tiers.Count == 0) {
				return null;
			}

			var index = GetTierIndex(inventory);
			if(index >= tiers.Count) {
				//- return last tier if repeats, null if it does not
				if(!tiers[tiers.Count - 1].Repeats) {
					return null;
				}

				return tiers[tiers.Count - 1];
			}

			return tiers[index];
		}
		public Tier GetLastBoughtTier(Inventory inventory) {
			if(tiers == null || tiers.Count == 0) {
				return null;
			}

			// Past the end this returns the last tier. At index 0 it returns null because nothing
			// has been bought.
			var index = GetTierIndex(inventory);
			if(index >= tiers.Count) {
				return tiers[tiers.Count - 1];
			}

			if(index == 0) {
				return null;
			}

			return tiers[index - 1];
		}
		/// <summary>
		/// Only the current buyable tier is checked, so a maxed transaction reports false.
		/// </summary>
		public bool IsIAP(Inventory inventory) {
			foreach(var cost in GetCosts(inventory)) {
				if(cost is IAPCost) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// - ctor necessary for serialization
		/// </summary>
		public Transaction() { }
		/// <summary>
		/// - typical cstor
		/// </summary>
		public Transaction(string identifier, bool? isInstanced = null) {
			// A null isInstanced leaves the field at its default, false.
			this.tiers = new List<Tier>();
			this.identifier = identifier;

			if(isInstanced != null) {
				this.isInstanced = isInstanced.Value;
			}

			// Each transaction is tagged with its own identifier, so it can be looked up by that
			// tag.
			this.AddTags(new Tag(identifier));
		}
		public bool HasTags(params Tag[] tags) { return HasTags((IEnumerable<Tag>)tags); }
		/// <summary>
		/// The tags are enumerated twice, so pass a sequence that can be re-enumerated. An empty
		/// query matches every transaction.
		/// </summary>
		public bool HasTags(IEnumerable<Tag> tags) {
			if(new List<Tag>(tags).Count == 0) {
				return true;
			}

			foreach(var tag in tags) {
				if(!this.tags.Contains(tag)) {
					return false;
				}
			}

			return true;
		}
		/// <summary>
		/// Tags already present are skipped, so the list holds no duplicates.
		/// </summary>
		public void AddTags(params Tag[] tags) {
			foreach(var tag in tags) {
				if(!this.tags.Contains(tag)) {
					this.tags.Add(tag);
				}
			}
		}
		/// <summary>
		/// Returns an empty list, never null, when there is no buyable tier.
		/// </summary>
		public IEnumerable<ICost> GetCosts(Inventory context) {
			//* no costs left to return
			if(GetCurrentBuyableTier(context) == null) {
				return new List<ICost>();
			}
			return GetCurrentBuyableTier(context).GetCosts();
		}
		public IEnumerable<T> GetCosts<T>(Inventory context) where T : ICost {
			var list = GetCosts(context) as List<ICost>;
			if(list == null) {
				return new List<T>();
			}

			List<T> ret = new List<T>();
			for(int i = 0; i < list.Count; i++) {
				if(list[i] is T) {
					ret.Add((T)list[i]);
				}
			}

			return ret;
		}
		/// <summary>
		/// Unlike GetCosts, this returns null when there is no buyable tier.
		/// </summary>
		public IEnumerable<CommodityQuantity> GetBenefits(Inventory context) {
			var buyableTier = GetCurrentBuyableTier(context);
			if(buyableTier == null) {
				return null;
			}
			return buyableTier.GetBenefits();
		}
		public IEnumerable<CommodityQuantity> GetBenefitsWithCommodityType(Inventory context, CommodityType requiredType) {
			var benefits = GetBenefits(context);

			return benefits.Where((b) => {
				return b.Type == requiredType;
			});
		}
		/// <summary>
		/// Stats of the bought tier, or an empty array before the first purchase. GetUpcomingStats
		/// reads the tier that would be bought next.
		/// </summary>
		public IEnumerable<CommodityQuantity> GetStats(Inventory context) {
			var currentTier = GetCurrentTier(context);
			if(currentTier == null) {
				return new CommodityQuantity[] { };
			}
			return currentTier.GetStats();
		}
		public IEnumerable<CommodityQuantity> GetUpcomingStats(Inventory context) {
			var buyableTier = GetCurrentBuyableTier(context);
			if(buyableTier == null) {
				return new CommodityQuantity[] { };
			}
			return buyableTier.GetStats();
		}
		public IEnumerable<CommodityQuantity> GetStatsWithCommodityType(Inventory context, CommodityType requiredType) {
			var stats = GetStats(context);

			return stats.Where((b) => {
				return b.Type == requiredType;
			});
		}
		/// <summary>
		/// Empty when nothing is buyable. Otherwise the tier's own requirements come first.
		/// </summary>
		public IEnumerable<IRequirement> GetRequirements(Inventory context) {
			List<IRequirement> ret = new List<IRequirement>();

			//* in case we asked for a listening first rung, and did not buy it yet.
			//	hack to make VIP work
			if(GetCurrentBuyableTier(context) == null) {
				return ret;
			}

			ret.AddRange(GetCurrentBuyableTier(context).GetRequirements());

			//- not really needed to force it here, as the server will do it, but is better not to allow...
			if(this.tiers.Count > 1) {
				var nextTierRequirement = new MaxTierRequirement(this.tiers.Count, this.GetTierIndex(context));
				ret.Add(nextTierRequirement);
			}

			return ret;
		}
		public IEnumerable<T> GetRequirements<T>(Inventory context) where T : IRequirement {
			var list = GetRequirements(context) as List<IRequirement>;
			if(list == null) {
				return null;
			}

			List<T> ret = new List<T>();
			for(int i = 0; i < list.Count; i++) {
				if(list[i] is T) {
					ret.Add((T)list[i]);
				}
			}

			return ret;
		}
		/// <summary>
		/// Call order sets tier order, and with it which purchase count selects each tier.
		/// </summary>
		public void AddTier(Tier contract) {
			tiers.Add(contract);
		}
		public override string ToString() {
			StringBuilder strBuilder = new StringBuilder();
			strBuilder.Append("Transaction: " + identifier + Environment.NewLine);
			strBuilder.Append("Tags: ");
			for(int i = 0; i < tags.Count; i++) {
				strBuilder.Append(tags[i].ToString());
				if(i < tags.Count - 1) {
					strBuilder.Append(", ");
				}
			}
			strBuilder.Append(Environment.NewLine);
			strBuilder.Append("Tiers: " + tiers.Count + Environment.NewLine);
			for(int j = 0; j < tiers.Count; j++) {
				strBuilder.Append(tiers[j].ToString() + Environment.NewLine);
			}
			return strBuilder.ToString();
		}
	}
}
