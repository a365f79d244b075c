using System;
using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using Telrotra.Utils.Users;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Score
{
    /// <summary>
    /// Keeps each leaderboard's score on the device, per user, and forwards submissions and
    /// retrievals to the score server. Every change to the local copy is followed by saving
    /// scoreData, which holds the containers.
    /// </summary>
    public class ScoreService : IService
    {
        // Callback which is executed once a leaderboard got retrieved.
        public delegate void GetScoreHandler (bool success, Error error, HighscoreData score);

        // Called after a succesful leaderboard retrieval.
        public delegate void ScoreRetrievedHandler (HighscoreData score);

        // Called after a leaderboard retrieval.
        public event ScoreRetrievedHandler ScoreRetrievedEvent = (score) => {};

        // Callback which is executed once a score got submitted.
        public delegate void SubmitScoreHandler (bool success, Error error, UserScore returnScore);

        // Called after a score is submitted and succesfully stored in the database.
        public delegate void ScoreSubmittedHandler (string leaderboardID, int submittedScore, UserScore returnScore);

        // Called after a score is submitted.
        public event ScoreSubmittedHandler ScoreSubmittedEvent = (leaderboardID, submittedScore, returnScore) => {};

        // Passed as Error code when the submitted score was equal or worse than the score already stored on the server.
        public const string SCORE_NOT_BETTER = "SCORE_NOT_BETTER";

        // Passed as Error code when the submitted score has only been stored locally and was not sent to the server.
        public const string SCORE_STORED_LOCALLY = "SCORE_STORED_LOCAL";

        // Passed as Error message when the submitted score has only been stored locally and was not sent to the server.
        public const string SCORE_STORED_LOCALLY_MESSAGE = "Score is only saved locally on device, no syncing to the server is needed";

        // Link to our score server wrapper.
        private IScoreServer server;

        // Persisted score data.
        private DataPacket scoreData;

        // Local score keeping.
        private IDataContainer _localScores;
        /// <summary>
        /// Resolved on every access, so after a user change reads and writes go to the new user's
        /// container. With no cached user, or no container for that user's ID, the "default"
        /// container is used. OnLoggedInEvent later moves that container to the user.
        /// </summary>
        private IDataContainer localScores
        {
            get
            {
                // Attempt to get scores for the current user.
                IUser user = server.UserService.GetCachedCurrentUser();
                IDataContainer scoresForUser = null;
                if (user != null)
                {
                    scoresForUser = _localScores.GetDataContainer(user.ID, new DataContainer (), true);
                }

                // If no data container was found for the user, return the default one.
                if (scoresForUser == null)
                {
                    return _localScores.GetDataContainer("default", new DataContainer (), true);
                }
                return scoresForUser;
            }
        }
        private LocalDataManager localDataManager;

        // Config data for leaderboards.
        private LeaderboardConfigurationService leaderboardConfigurationData;

        // Login proxy.
        public ILoginService LoginService { get { return server.UserService.LoginService; } }

        /// <summary>
        /// localScores is expected to live inside scoreData, because saving scoreData is the only
        /// thing that persists score changes.
        /// </summary>
        public ScoreService(IScoreServer server, DataPacket scoreData, IDataContainer localScores, LocalDataManager localDataManager, LeaderboardConfigurationService leaderboardConfigurationData)
        {
            this.server = server;
            this.scoreData = scoreData;
            this._localScores = localScores;
            this.localDataManager = localDataManager;
            this.leaderboardConfigurationData = leaderboardConfigurationData;

            // Subscribed for the service's lifetime, so guest scores move to the account on any
            // later successful login.
            this.server.UserService.LoginService.LoggedInEvent += OnLoggedInEvent;
            this.server.ScoreSubmittedEvent += OnScoreSubmittedEvent;
        }

        // Get score for the given leaderboard.
        // Called after retrieval is complete.
        // True to include scores near the player for context.
        // True to report an error if a pending score submission (for the given leaderboard id) fails. Note that a pending submission may be overridden by a new submission.
        // Only get scores from friends.
        // Only retrieve most recent limit scores.
        // Start counting ranks from this rank.
        // Beginning date of time range to get scores from.
        // Ending date of time range to get scores from.
        // Set to true to bypass the score cache (will result in more network traffic).        
        public void GetScores (string leaderboardID, GetScoreHandler onCompleteCallback, bool includeScoresNearPlayer = true, bool failIfPendingSubmitFails = true, bool friendsOnly = false, int limit = 10, int startRank = 1, DateTime? fromDate = null, DateTime? toDate = null, bool ignoreCache = false)
        {
            // Do not allow requests to leaderboards that are NOT set to be synced to the server.
            var lbConfig = leaderboardConfigurationData.GetConfig(leaderboardID);
            // Leaderboard IDs with no config pass through. Only a configured board marked as not
            // synced is refused, and its callback runs before this method returns.
            if (lbConfig != null && !leaderboardConfigurationData.GetShouldBeSynced(leaderboardID))
            {
                onCompleteCallback.Invoke (false, new Error("INVALID_CONFIGURATION", "Attempting to retrieve leaderboard ID " + leaderboardID + " but it is not configured to be synced to the server!"), null);
                return;
            }
            
            RetrieveScoreHandler handleScore = (bool success, RequestError error, HighscoreData score) => {
                // Check if we should consider a higher score better.
                bool higherIsBetter = leaderboardConfigurationData.GetHigherIsBetter(leaderboardID);

                // If a score was retrieved, set it to be our local one if it's the same score the server has or if it's better than what we have locally.
                if (success && score.UserScore != null)
                {
                    // && binds tighter than ||, so this reads (higher && local < server) ||
                    // (!higher && local > server). Example: higher is better, local 50, server 80,
                    // so the local score becomes 80. Equal scores leave the local copy alone and
                    // skip the save.
                    if (!localScores.ContainsKey(leaderboardID) || (higherIsBetter && GetLocalScore(leaderboardID) < score.UserScore.Score || !higherIsBetter && GetLocalScore(leaderboardID) > score.UserScore.Score))
                    {
                        localScores.Set (leaderboardID, score.UserScore.Score);
                        localDataManager.Save (scoreData);
                    }
                }

                // Pass the returned score back to the project.
                onCompleteCallback (success, error, score);

                // Raised only on success, and only after the caller's callback has run.
                if (ScoreRetrievedEvent != null && success)
                {
                    ScoreRetrievedEvent (score);
                }
            };

            server.RetrieveScores (leaderboardID, handleScore, includeScoresNearPlayer, failIfPendingSubmitFails, friendsOnly, limit, startRank, fromDate, toDate, ignoreCache);
        }

        // Submit score for the given leaderboard.
        // Called after score is succesfully submitted.
        public void SubmitScore (string leaderboardID, int score, SubmitScoreHandler onCompleteCallback)
        {
            // Thrown instead of passed to the callback, so the caller must catch it.
            if (string.IsNullOrEmpty(leaderboardID))
            {
                throw new ArgumentException(GetType().Name + ": leaderboardID cannot be null or empty.");
            }

            // Check if the score is incremental.
            bool isIncrementalBoard = leaderboardConfigurationData.GetIsIncremental(leaderboardID);

            // Check if we should consider a higher score better.
            bool higherIsBetter = leaderboardConfigurationData.GetHigherIsBetter(leaderboardID);

            // Only update the stored score if the reported value is better than the previous one.
            if (!isIncrementalBoard && localScores.ContainsKey(leaderboardID))
            {
                // Non-incremental boards refuse equal or worse scores before anything is stored or
                // sent. Example: lower is better, stored 30, submitting 35 returns
                // SCORE_NOT_BETTER and never reaches the server.
                if (localScores.GetInt (leaderboardID, -1) == score || (higherIsBetter && localScores.GetInt (leaderboardID, -1) > score || !higherIsBetter && localScores.GetInt (leaderboardID, -1) < score))
                {
                    onCompleteCallback (false, new Error (SCORE_NOT_BETTER, ""), null);
                    return;
                }
            }

            bool hasOldScore = localScores.ContainsKey (leaderboardID);
            bool oldScoreLowerThanNewScore = hasOldScore && localScores.GetInt (leaderboardID, -1) < score;
            bool oldScoreHigherThanNewScore = hasOldScore && localScores.GetInt (leaderboardID, -1) > score;
            bool oldScoreIsBetter = higherIsBetter && oldScoreHigherThanNewScore || !higherIsBetter && oldScoreLowerThanNewScore;
            
            // Only update the local score for this leaderboard if the reported value is better than the previous one or if it's an incremental leaderboard.
            if (isIncrementalBoard || !hasOldScore || !oldScoreIsBetter)
            {
                // Incremental boards keep a running total, and a missing entry counts as 0.
                // Example: stored 120, submitting 30 stores 150. The server still receives only
                // the 30 passed in.
                if (isIncrementalBoard)
                {
                    localScores.Set (leaderboardID, score + localScores.GetInt (leaderboardID, 0));
                }
                else
                {
                    localScores.Set (leaderboardID, score);
                }
                // Saved before any server call, so a failed or cancelled submission still leaves
                // the score on the device.
                localDataManager.Save (scoreData);
            }

            // If we're not configured to sync scores to the server then simply return.
            if (!leaderboardConfigurationData.GetShouldBeSynced(leaderboardID))
            {
                // Local-only path. The event and callback report the stored value, which is the
                // running total on incremental boards, with rank -1. Success is true, and the
                // SCORE_STORED_LOCALLY code marks that nothing was sent.
                UserScore retScore = new UserScore(server.UserService.GetCachedCurrentUser(), localScores.GetInt(leaderboardID, -1), -1);
                ScoreSubmittedEvent (leaderboardID, localScores.GetInt (leaderboardID, -1), retScore);
                onCompleteCallback(true, new Error(SCORE_STORED_LOCALLY, SCORE_STORED_LOCALLY_MESSAGE), retScore);
                return;
            }

            // Handle probable sync issues.
            var handleSubmit = new SubmitScoreToDBHandler ((bool success, RequestError error, UserScore newUserScore) => {
                // The server may hold a better score than the device, for example one sent from
                // elsewhere, and it is adopted here. localScores is resolved when the reply
                // arrives, so a user change in between writes to the new user's container.
                if (success && newUserScore != null)
                {
                    if (!localScores.ContainsKey (leaderboardID) || (higherIsBetter && localScores.GetInt (leaderboardID, -1) < newUserScore.Score || !higherIsBetter && localScores.GetInt (leaderboardID, -1) > newUserScore.Score))
                    {
                        localScores.Set (leaderboardID, newUserScore.Score);
                        localDataManager.Save (scoreData);
                    }
                }

                onCompleteCallback (success, error, newUserScore);
            });

            server.SubmitScore (leaderboardID, score, handleSubmit);
        }

        // Get the local score for the given leaderboard.
        public int GetLocalScore(string leaderboardID)
        {
            // -1 means no score for this board. A stored -1 reads the same.
            if (localScores.ContainsKey(leaderboardID))
            {
                return localScores.GetInt(leaderboardID, -1);
            }

            return -1; // Did not find a local score.
        }

        // Cancel a pending score submission for the given leaderboard ID.
        public void CancelScoreSubmission (string leaderboardID)
        {
            server.CancelScoreSubmission (leaderboardID);
        }

        // Reset the local score for the given leaderboard.
        public void ResetLocalScore (string leaderboardID)
        {
            // Saves only when something was actually removed.
            if (localScores.ContainsKey (leaderboardID))
            {
                localScores.RemoveKey (leaderboardID);
                localDataManager.Save (scoreData);
            }
        }

        // Get ALL locally stored scores, useful for submitting all pending scores.
        public Dictionary<string, int> GetAllLocalScores()
        {
            Dictionary<string, int> allLocalScores = new Dictionary<string, int>();

            // Entries holding -1 are left out, so the result can have fewer entries than there are
            // keys.
            foreach (var leaderboardID in localScores.GetKeys())
            {
                if (localScores.GetInt(leaderboardID, -1) != -1)
                {
                    allLocalScores.Add(leaderboardID, localScores.GetInt(leaderboardID, -1));
                }
            }

            return allLocalScores;
        }

        /// <summary>
        /// Failed logins leave guest scores under "default". On success, the guest container is
        /// written under the user's ID and "default" is removed, so a later guest starts with no
        /// scores.
        /// </summary>
        private void OnLoggedInEvent(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
        {
            if (!success)
            {
                return;
            }
            
            // Check if we have default scores that should be ported over.
            var defaultScores = _localScores.GetDataContainer("default", null, false);
            if (defaultScores != null)
            {
                _localScores.Set(authenticationData.User.ID, defaultScores);
                _localScores.RemoveKey("default");
                localDataManager.Save(scoreData);
            }
        }

        /// <summary>
        /// The server reports platform leaderboard IDs, and these are mapped back to configured
        /// IDs. Submissions with no mapping are not forwarded.
        /// </summary>
        private void OnScoreSubmittedEvent(string platformLeaderboardID, int score, UserScore returnScore)
        {
            string leaderboardID = leaderboardConfigurationData.GetLeaderboardIDFromPlatformLeaderboardID(platformLeaderboardID);
            if (leaderboardID != null && ScoreSubmittedEvent != null)
            {
                ScoreSubmittedEvent.Invoke(leaderboardID, score, returnScore);
            }
        }
    }
}
