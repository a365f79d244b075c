using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Telrotra.Utils.Logging;
using Telrotra.Utils.Parsing.JSON;

namespace Telrotra.Utils.Store
{
	/// <summary>
	/// Tier class for storing an tier's data that is used by an instanced transaction
	/// </summary>
	public class Tier
	{
		#region field variables

		//-----properties from definition-----
		[JsonSerializeField]
		private bool repeats;
		//------------------------------------

		//"all requirements"
		private List<IRequirement> requirements;
		//"all costs""
		private List<ICost> costs;

		//property for determining if tier is repeatable
		public bool Repeats { get { return repeats; } }
		//private property for getting all the requirements for a single tier
		private List<IRequirement> Requirements
		{
			// The list is built from commodityRequirements on first access and cached. Later edits
			// to commodityRequirements are not seen, and requirements added through AddRequirement
			// go only to this cache.
			get
			{
				//if requirements is null, filled the requirements out
				if(requirements == null)
				{
					//init the requirements
					requirements = new List<IRequirement>();
					//foreach commodityRequirement, cast it on down and add 'er in
					foreach (CommodityRequirement c in commodityRequirements)
					{
						requirements.Add(c);
					}
				}
				return requirements;
			}
		}
		//private property get all costs
		private List<ICost> Costs
		{
			get
			{
				// Built once, with commodity costs first and IAP costs after. The wallet pays
				// costs in this order, so currency is charged before any in-app purchase starts.
				if(costs == null)
				{
					//initialize costs
					costs = new List<ICost>();
					//foreach CommodityCost, cast it on down and add 'er in
					foreach (CommodityCost c in commodityCosts)
					{
						costs.Add(c);
					}
					//foreach IAPCost cast it on down and add 'er in
					foreach (IAPCost c in iapCosts)
					{
						costs.Add(c);
					}
				}
				return costs;
			}
		}

		//List of the statistics for the current instance parsed in by the json
		private List<CommodityQuantity> Stats { get { return stats; } }

		#region Serialized Entries
		//All the requirements for having this tier

		[JsonSerializeField]
		private List<CommodityRequirement> commodityRequirements = new List<CommodityRequirement> ();

		//All the costs for having this tier
		[JsonSerializeField]
		private List<CommodityCost> commodityCosts = new List<CommodityCost> ();
		[JsonSerializeField]
		private List<IAPCost> iapCosts = new List<IAPCost> ();

		//All the benefits gained from reaching this tier.
		[JsonSerializeField]
		private List<CommodityQuantity> benefits = new List<CommodityQuantity> ();

		//All the stats for the tier
		[JsonSerializeField]
		private List<CommodityQuantity> stats = new List<CommodityQuantity> ();

		#endregion
		#endregion
		#region public functions
		/// <summary>
		/// Returns the costs.
		/// </summary>
		/// <returns>The costs.</returns>
		public IEnumerable<ICost> GetCosts()
		{
			//return the costs, that should be all of 'em
			return Costs;

		}
		//Overloaded getCosts to allow you to specify a type to get specific types of costs. 
		public IEnumerable<T> GetCosts<T>() where T : ICost
		{
			//get all the costs for this tier
			List<ICost> o_costs = GetCosts() as List<ICost>;
			//init the list of T costs
			List<T> t_costs = new List<T>();
			//go through all the costs sorting out all the T costs
			for(int i = 0; i < o_costs.Count; i++)
			{
				// This relies on GetCosts returning the cached List itself. The 'as' cast gives
				// null for any other collection type.
				if(o_costs[i] is T)
				{
					t_costs.Add((T)o_costs[i]);
				}
			}
			return t_costs;
		}
		/// <summary>
		/// Retruns all the requirements for this tier
		/// </summary>
		/// <returns>The requirements.</returns>
		public IEnumerable<IRequirement> GetRequirements()
		{
			//all the requirements for this tier
			List<IRequirement> l_requirements = new List<IRequirement>(this.Requirements);
			//Add the costs we need too.
			List<IAPCost> l_iapCosts = new List<IAPCost>(GetCosts<IAPCost>());
			if (l_iapCosts != null)
			{
				for (int i = 0; i < l_iapCosts.Count; i++)
				{
					// One IAPRequirement with no data is added per IAP cost, so two IAP costs give
					// two IAP checks.
					l_requirements.Add(new IAPRequirement());
				}
			}
			//Add the costs we need too.
			List<CommodityCost> l_commodityCosts = new List<CommodityCost>(GetCosts<CommodityCost>());
			if(l_commodityCosts != null)
			{
				for(int i = 0; i <l_commodityCosts.Count; i++)
				{
					// Each commodity cost also becomes a requirement on the same type and amount.
					// For example, a cost of 50 of a type adds a requirement of 50 of that type,
					// so affordability is checked before any cost is paid.
					l_requirements.Add(new CommodityRequirement(l_commodityCosts[i].Quantity.Type,l_commodityCosts[i].Quantity.Quantity,float.PositiveInfinity));
				}
			}
			// This is a fresh list on each call. The cost-derived requirements never enter the
			// cached Requirements.
			return l_requirements;
		}
		//overloaded to allow for specific types of requirements to be returned.
		public IEnumerable<T> GetRequirements<T>() where T : IRequirement
		{
			//get the list of requirements for this tier
			List<IRequirement> o_reqs = GetRequirements() as List<IRequirement>;
			List<T> t_reqs = new List<T>();
			//go through the requirements sorting em out by type
			for(int i = 0; i < o_reqs.Count; i++)
			{
				// This relies on GetRequirements returning a List<IRequirement>, which the method
				// above always does.
				if(o_reqs[i] is T)
				{
					t_reqs.Add((T)o_reqs[i]);
				}
			}
			return t_reqs;
		}
		/// <summary>
		/// Gets the benefits for this tier.
		/// </summary>
		/// <returns>The benefits.</returns>
		public IEnumerable<CommodityQuantity> GetBenefits()
		{
			//return the 'em
			return benefits;
		}
		/// <summary>
		/// An empty target list returns true. Each target must be met by one benefit of the same
		/// type with at least that quantity, and entries are not summed. With benefits {A:5, A:5},
		/// a target {A:8} returns false.
		/// </summary>
		public bool HasBenefits(IEnumerable<CommodityQuantity> targetBenefits)
		{
			//if we have no target benefits...
			if(new List<CommodityQuantity>(targetBenefits).Count == 0)
			{
				//...quit here 'cause there aint no benefits
				return true;
			}
			//Tempoarary CommodityQuantity holder
			CommodityQuantity bet;
			//If this returns false by the end of the loop, it means we didn't have one
			//of the found benefits we were looking for.
			bool found = false;
			//go through each of the target benefits
			foreach(CommodityQuantity b in targetBenefits)
			{
				//assume we didn't find it
				found = false;
				//go through all of our benefits
				for(int i = 0; i < benefits.Count;i++)
				{
					//call in the cavalry
					bet = benefits[i];
					//if the types match
					if(bet.Type == b.Type)
					{
						//...if we have more than we need...
						if(bet.Quantity >= b.Quantity)
						{
							//...mark as found...
							found = true;
							//...and break
							break;
						}
					}
				}
				//if we haven't found on of our target benefits in our tier's benefits...
				if(!found)
				{
					//...then we return false
					return false;
				}
			}
			//...we went through all of our target benefits, so return true
			return true;

		}
		/// <summary>
		/// Gets the benefits that increase statistics for this tier.
		/// </summary>
		/// <returns>The Statistics Stat.</returns>
		public IEnumerable<CommodityQuantity> GetStats()
		{
			//return the 'em
			return this.Stats;
		}
		/// <summary>
		/// Adds the requirement.
		/// </summary>
		/// <param name="requirement">Requirement.</param>
		public void AddRequirement(IRequirement requirement)
		{
			// Only the cache is changed. commodityRequirements, the serialized field, is left as
			// it was.
			this.Requirements.Add(requirement);
		}
		/// <summary>
		/// Adds the cost.
		/// </summary>
		/// <param name="cost">Cost.</param>
		public void AddCost(ICost cost)
		{
			// Like AddRequirement, this reaches only the cached list and not commodityCosts or
			// iapCosts.
			this.Costs.Add(cost);
		}
		/// <summary>
		/// Adds the benefit.
		/// </summary>
		/// <param name="benefit">Benefit.</param>
		public void AddBenefit(CommodityQuantity benefit)
		{
			//add the benefit here
			this.benefits.Add(benefit);
		}
		/// <summary>
		/// Adds the benefit.
		/// </summary>
		/// <param name="benefit">Benefit.</param>
		public void AddBenefit(CommodityType commodityType, float amount)
		{
			this.AddBenefit (new CommodityQuantity (commodityType, amount));
		}
		/// <summary>
		/// Adds the benefit.
		/// </summary>
		/// <param name="benefit">Benefit.</param>
		public void AddBenefit(IEnumerable<CommodityQuantity> benefit)
		{
			//add the benefit here
			foreach(CommodityQuantity b in benefit)
			{
				this.benefits.Add(b);
			}
		}
		public void RemoveBenefit(CommodityQuantity benefit)
		{
			//find the benift in our list of benefits
			for (int i = 0; i < benefits.Count; i++)
			{
				//If the references match, then remove it
				if (benefits[i] == benefit)
				{
					// Only the first match is removed. If nothing matches, an error is logged and
					// the list is left unchanged.
					benefits.RemoveAt(i);
					//We have removed the benfit, so quit
					return;
				}
			}
			//log an error if we have reached this point
			LogUtil.Error("[Data]", this, "Could not remove benefit " + benefit + " because it could not be found.");
		}
		/// <summary>
		/// Adds the stat.
		/// </summary>
		/// <param name="stat">Stat.</param>
		public void AddStat(CommodityQuantity stat)
		{
			//add the stat
			this.stats.Add(stat);
		}
		/// <summary>
		/// Adds the stat.
		/// </summary>
		/// <param name="stat">Stat.</param>
		public void AddStat(IEnumerable<CommodityQuantity> stat)
		{
			//add the stat
			foreach(CommodityQuantity s in stat)
			{
				this.stats.Add(s);
			}
		}
		/// <summary>
		/// Sets whether the transaction should be repeatable.
		/// </summary>
		public void SetRepeatable(bool repeatable)
		{
			//set the repeatable variable
			this.repeats = repeatable;
		}
		/// <summary>
		/// Provides a string equivilant for the Tier.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			//make a string builder to store info in
			StringBuilder strBuild = new StringBuilder();
			//add some info on the tier
			strBuild.Append("Tier:" + System.Environment.NewLine);
			//add info on the requirements
			strBuild.Append("Requirements: " + Requirements.Count + System.Environment.NewLine);
			// Reading Requirements here builds the cache if it was not built yet.
			for(int i = 0; i < Requirements.Count; i++)
			{
				strBuild.Append(Requirements[i].ToString() + System.Environment.NewLine);
			}
			//add info on the costs
			strBuild.Append("Costs: " + Costs.Count + System.Environment.NewLine);
			for(int i = 0; i < Costs.Count; i++)
			{
				strBuild.Append(Costs[i].ToString() + System.Environment.NewLine);
			}
			//add info on the benefits
			strBuild.Append("Benefits: " + benefits.Count + System.Environment.NewLine);
			for(int i = 0; i < benefits.Count; i++)
			{
				strBuild.Append(benefits[i].ToString() + System.Environment.NewLine);
			}
			return strBuild.ToString();
		}
		#endregion
	}
}
