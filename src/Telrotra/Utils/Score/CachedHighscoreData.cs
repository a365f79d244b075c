using System;

namespace Telrotra.Utils.Score
{
    /// <summary>
    /// A retrieved leaderboard page kept by the score server with the query that fetched it and the
    /// time it was fetched.
    /// </summary>
    public class CachedHighscoreData
    {
        public DateTime CacheTime { get; private set; }
        public HighscoreData Highscores { get; private set; }
        public bool IncludeScoresNearPlayer { get; private set; }
        public bool FriendsOnly { get; private set; }
        public int Limit { get; private set; }
        public int StartRank { get; private set; }
        public DateTime? FromDate { get; private set; }
        public DateTime? ToDate { get; private set; }

        /// <summary>
        /// The ID the scores were fetched under, which is the platform leaderboard ID.
        /// </summary>
        public string LeaderboardID { get { return Highscores.LeaderboardID; } }

        public CachedHighscoreData(DateTime cacheTime, HighscoreData highscores, bool includeScoresNearPlayer, bool friendsOnly,
                                   int limit, int startRank, DateTime? fromDate, DateTime? toDate)
        {
            CacheTime = cacheTime;
            Highscores = highscores;
            IncludeScoresNearPlayer = includeScoresNearPlayer;
            FriendsOnly = friendsOnly;
            Limit = limit;
            StartRank = startRank;
            FromDate = fromDate;
            ToDate = toDate;
        }
    }
}
