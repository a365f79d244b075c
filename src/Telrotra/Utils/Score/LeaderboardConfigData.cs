using System;
using UnityEngine;

namespace Telrotra.Utils.Score
{
    /// <summary>
    /// One configured leaderboard: the ID the game uses, the ID the score server knows it by, and
    /// how its scores compare and add up.
    /// </summary>
    [Serializable]
    public class LeaderboardConfigData
    {
        [SerializeField] private string leaderboardID = "";
        [SerializeField] private string platformLeaderboardID = "";
        [SerializeField] private bool higherIsBetter = true;
        /// <summary>
        /// Each submitted score is added to the total instead of replacing the best one.
        /// </summary>
        [SerializeField] private bool isIncremental = false;
        /// <summary>
        /// False keeps the board's scores on the device only; nothing is sent to the server.
        /// </summary>
        [SerializeField] private bool shouldBeSynced = true;

        public string LeaderboardID { get { return leaderboardID; } }
        public string PlatformLeaderboardID { get { return platformLeaderboardID; } }
        public bool HigherIsBetter { get { return higherIsBetter; } }
        public bool IsIncremental { get { return isIncremental; } }
        public bool ShouldBeSynced { get { return shouldBeSynced; } }
    }
}
