using System.Linq;

namespace Telrotra.Utils.Score
{
    /// <summary>
    /// A retrieved leaderboard page: the player's own entry, the ranked scores, and the scores just
    /// above and below the player's.
    /// </summary>
    public class HighscoreData
    {
        public string LeaderboardID { get; private set; }
        /// <summary>
        /// Null when the player has no score on this board.
        /// </summary>
        public UserScore UserScore { get; private set; }
        public UserScore[] Scores { get; private set; }
        public UserScore[] BetterThanYou { get; private set; }
        public UserScore[] WorseThanYou { get; private set; }
        public int Limit { get; private set; }
        public int StartRank { get; private set; }
        public bool FriendsOnly { get; private set; }
        /// <summary>
        /// Number of scores on the whole board.
        /// </summary>
        public int Total { get; private set; }

        public HighscoreData(string leaderboardID, UserScore userScore, UserScore[] scores, UserScore[] betterThanYou,
                             UserScore[] worseThanYou, int limit, int startRank, bool friendsOnly, int total)
        {
            LeaderboardID = leaderboardID;
            UserScore = userScore;
            Scores = scores;
            BetterThanYou = betterThanYou;
            WorseThanYou = worseThanYou;
            Limit = limit;
            StartRank = startRank;
            FriendsOnly = friendsOnly;
            Total = total;
        }

        // Debug.Log friendly print.
        public override string ToString()
        {
            return string.Format("[HighscoreData: LeaderboardID={0}, UserScore={1}, Scores={2}, BetterThanYou={3}, WorseThanYou={4}, Limit={5}, StartRank={6}, FriendsOnly={7}, Total={8}]",
                                 LeaderboardID, UserScore, Join(Scores), Join(BetterThanYou), Join(WorseThanYou), Limit, StartRank, FriendsOnly, Total);
        }

        private static string Join(UserScore[] scores)
        {
            return "{" + string.Join(", ", scores.Select(score => score.ToString()).ToArray()) + "}";
        }
    }
}
