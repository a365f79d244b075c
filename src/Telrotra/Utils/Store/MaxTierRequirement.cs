using Telrotra.Utils.Data;
using UnityEngine;
using Telrotra.Utils.Logging;



namespace Telrotra.Utils.Store
{
    /// <summary>
    /// A boolean requirement that resolves as false if the owned tiers is more or equal to the max tiers.
    /// </summary>
    public class MaxTierRequirement : IRequirement
    {
        /// <summary>
        /// Read by MaxTierRequirementChecker, which fails once OwnedTiers reaches MaxTiers. For
        /// example, MaxTiers 3 with OwnedTiers 3 fails, and OwnedTiers 2 passes.
        /// </summary>
        public int MaxTiers { get { return maxTiers; } }
        public int OwnedTiers { get { return ownedTiers; } }

        int maxTiers = int.MaxValue;
        int ownedTiers = 0;

        /// <summary>
        /// Constructs a MaxTierRequirement given the maximum allowed tiers.
        /// </summary>
        /// <param name="maxTiers">If ownedTiers is equal to this value the requirement is not fulfilled.</param>
        /// <param name="ownedTiers">The amount of tiers owned for the transaction.</param>
        public MaxTierRequirement(int maxTiers, int ownedTiers)
        {
            this.maxTiers = maxTiers;
            this.ownedTiers = ownedTiers;
        }
    }
}
