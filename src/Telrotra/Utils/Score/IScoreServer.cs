/*
 * Declares a leaderboard score service that submits and fetches scores by leaderboard ID; results
 * come back through callbacks carrying a success flag and a RequestError, and ScoreSubmittedEvent
 * reports the leaderboard, the submitted score and the returned UserScore.
 */
using System;
using Telrotra.Utils.Services;
using Telrotra.Utils.Users;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Score {
    public delegate void ScoreSubmittedHandler(string leaderboardID, int submittedScore, UserScore returnScore);
    public delegate void SubmitScoreToDBHandler(bool success,RequestError error, UserScore newUserScore = null);
    public delegate void RetrieveScoreHandler(bool success, RequestError error, HighscoreData score);

    public interface IScoreServer : IService {

        event ScoreSubmittedHandler ScoreSubmittedEvent;
        /// <summary>
        /// With only the leaderboard ID and callback given, a query uses limit 10 from rank 1,
        /// includes scores near the player, fails if a pending submit fails, sets no date bounds
        /// and allows the cache.
        /// </summary>
        void RetrieveScores(
            string leaderboardID,
            RetrieveScoreHandler onCompleteCallback,
            bool includeScoresNearPlayer = true,
            bool failIfPendingSubmitFails = true,
            bool friendsOnly = false,
            int limit = 10,
            int startRank = 1,
            DateTime? fromDate = null, DateTime? toDate = null, bool ignoreCache = false);
        void SubmitScore(string leaderboardID, int score, SubmitScoreToDBHandler onCompleteCallback);
        
        IUserService UserService { get; }
        void CancelScoreSubmission(string leaderboardID);
    }
}
