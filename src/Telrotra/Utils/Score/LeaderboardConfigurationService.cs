using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Score
{
    /// <summary>
    /// The configured leaderboards, an asset in Resources named after this class. A leaderboard ID
    /// that is not configured reads as a board where higher is better, not incremental and synced,
    /// so the score server decides about it.
    /// </summary>
    public class LeaderboardConfigurationService : ScriptableObject, IService
    {
        [SerializeField] private List<LeaderboardConfigData> leaderboardConfig = new List<LeaderboardConfigData>();

        private static readonly LeaderboardConfigData unconfigured = new LeaderboardConfigData();

        public IEnumerable<LeaderboardConfigData> LeaderboardConfig { get { return leaderboardConfig; } }

        /// <summary>
        /// Null when the leaderboard is not configured.
        /// </summary>
        public LeaderboardConfigData GetLeaderboardByID(string leaderboardID)
        {
            return leaderboardConfig.Find(config => config.LeaderboardID == leaderboardID);
        }

        /// <summary>
        /// Null when the leaderboard is not configured.
        /// </summary>
        public LeaderboardConfigData GetConfig(string leaderboardID)
        {
            return GetLeaderboardByID(leaderboardID);
        }

        public bool GetHigherIsBetter(string leaderboardID)
        {
            return (GetConfig(leaderboardID) ?? unconfigured).HigherIsBetter;
        }

        public bool GetIsIncremental(string leaderboardID)
        {
            return (GetConfig(leaderboardID) ?? unconfigured).IsIncremental;
        }

        public bool GetShouldBeSynced(string leaderboardID)
        {
            return (GetConfig(leaderboardID) ?? unconfigured).ShouldBeSynced;
        }

        /// <summary>
        /// Null when no configured leaderboard has that platform ID.
        /// </summary>
        public string GetLeaderboardIDFromPlatformLeaderboardID(string platformLeaderboardID)
        {
            LeaderboardConfigData config = leaderboardConfig.Find(c => c.PlatformLeaderboardID == platformLeaderboardID);
            return config == null ? null : config.LeaderboardID;
        }
    }
}
