/*
 * Sits between callers and a platform backend, which derived classes supply through
 * PerformSubmitScore and PerformRetrieveScores, and adds leaderboard ID mapping, offline retry and
 * result caching. Each submit is recorded in processingSubmitData while in flight; a failed submit
 * is merged into cachedSubmitData, and both containers are saved through localDataManager after
 * each change. Cached submits are sent again after a successful ping. A retrieval is answered from
 * an in-memory result cache when possible and shares one request with identical calls. It waits
 * through submitScoresCompletedEvent when the same leaderboard still has submits pending.
 */
using System;
using System.Collections.Generic;

using Telrotra.Utils.Data;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;
using Telrotra.Utils.Users;

namespace Telrotra.Utils.Score
{
  public abstract class ScoreServerBase : IScoreServer, IService
  {
    public abstract IUserService UserService { get; }

    // The score reporting APIs require a PlatformID to denote invalid leaderboard. Therefore we handle in the base.
    public const string INVALID_LEADERBOARD_ID = "INVALID_LEADERBOARD_ID";

    protected ICoroutineService coroutineService;

    private IPingServer pingServer;

    /// <summary>
    /// Scores waiting to be resent, keyed by platform leaderboard ID, holding one value per key;
    /// CacheSubmit merges any new failure into it.
    /// </summary>
    private IDataContainer cachedSubmitData;
    /// <summary>
    /// Scores currently being sent, keyed by platform leaderboard ID. A key here or in
    /// cachedSubmitData makes a retrieval treat that leaderboard as having a pending submit.
    /// </summary>
    private IDataContainer processingSubmitData;

    /// <summary>
    /// Passed to localDataManager.Save after each change to the two submit containers, so those
    /// changes are written out.
    /// </summary>
    private DataPacket scoreServerData;

    private LocalDataManager localDataManager;

    private LeaderboardConfigurationService leaderboardConfiguration;

    private ConnectionChecker connectionChecker;

    /// <summary>
    /// Applies only to cached results that have a ToDate. Open-ended results are dropped by
    /// InvalidateCachedRetrievedScore on submit instead.
    /// </summary>
    private int cacheRetrievedScoresExpirationSeconds;

    protected int timeOutTime;

    /// <summary>
    /// Held in memory only, with the newest entry appended at the end.
    /// </summary>
    private List<CachedHighscoreData> cachedRetrievedScores = new List<CachedHighscoreData>();

    /// <summary>
    /// One entry per retrieval in flight. Callers with equal parameters are added to the list, and
    /// the whole list is invoked and removed when the request finishes.
    /// </summary>
    private Dictionary<RetrieveScoresParameters, List<RetrieveScoreHandler>> pendingScoreRequests =
      new Dictionary<RetrieveScoresParameters, List<RetrieveScoreHandler>>();

    public event ScoreSubmittedHandler ScoreSubmittedEvent;

    /// <summary>
    /// One-shot subscribers. DispatchSubmitScoresCompletedEvent clears it before invoking, so each
    /// subscriber runs once.
    /// </summary>
    private event Action<bool> submitScoresCompletedEvent;

    /// <summary>
    /// Receives the platform ID. SubmitScore's handler, when this callback invokes it, clears
    /// processing state, caches failures and fires the events.
    /// </summary>
    protected abstract void PerformSubmitScore(string leaderboardID, int score, SubmitScoreToDBHandler onCompleteCallback);

    protected abstract void PerformRetrieveScores(string leaderboardID, RetrieveScoreHandler onCompleteCallback,
                                                  bool includeScoresNearPlayer = true, bool friendsOnly = false,
                                                  int limit = 10, int startRank = 1,
                                                  DateTime? fromDate = null, DateTime? toDate = null);

    /// <summary>
    /// The ping subscription here is what lets SubmitCachedScores resume after an offline ping
    /// completes.
    /// </summary>
    protected ScoreServerBase(int timeOutTime, int cacheRetrievedScoresExpirationSeconds,
                              ICoroutineService coroutineService, IPingServer pingServer,
                              DataPacket scoreServerData, IDataContainer cachedSubmitData, IDataContainer processingSubmitData,
                              LocalDataManager localDataManager, LeaderboardConfigurationService leaderboardConfiguration,
                              ConnectionChecker connectionChecker)
    {
      this.coroutineService = coroutineService;
      this.timeOutTime = timeOutTime;
      this.cacheRetrievedScoresExpirationSeconds = cacheRetrievedScoresExpirationSeconds;

      this.pingServer = pingServer;
      pingServer.PingCompletedEvent += OnPingCompletedEvent;

      this.cachedSubmitData = cachedSubmitData;
      this.processingSubmitData = processingSubmitData;

      this.localDataManager = localDataManager;
      this.scoreServerData = scoreServerData;

      this.leaderboardConfiguration = leaderboardConfiguration;

      this.connectionChecker = connectionChecker;

      // Anything still marked as processing was never confirmed, so it is moved into the cache for
      // resending. This overwrites a cached value under the same key.
      if (processingSubmitData.Count > 0)
      {
        foreach (var key in processingSubmitData.GetKeys())
        {
          this.cachedSubmitData.Set(key, processingSubmitData.GetInt(key, -1));
        }
        processingSubmitData.Clear();
        localDataManager.Save(scoreServerData);
      }
    }

    /// <summary>
    /// Order of steps: validate the ID, try the result cache, join an identical request in flight,
    /// otherwise start a new one.
    /// </summary>
    public void RetrieveScores(string leaderboardID, RetrieveScoreHandler onCompleteCallback,
                               bool includeScoresNearPlayer = true, bool failIfPendingSubmitFails = true,
                               bool friendsOnly = false, int limit = 10, int startRank = 1,
                               DateTime? fromDate = null, DateTime? toDate = null, bool ignoreCache = false)
    {
      LeaderboardConfigData leaderboardData = leaderboardConfiguration.GetLeaderboardByID(leaderboardID);
      if (leaderboardData == null)
      {
        onCompleteCallback.Invoke(false, new RequestError(INVALID_LEADERBOARD_ID), null);
        return;
      }

      // The result cache is searched by platform ID, while in-flight requests are keyed by the
      // configured ID.
      string platformLeaderboardID = leaderboardData.PlatformLeaderboardID;

      if (!ignoreCache)
      {
        var cachedScore = GetCachedRetrievedScore(platformLeaderboardID, includeScoresNearPlayer,
                                                  friendsOnly, limit, startRank, fromDate, toDate);
        if (cachedScore != null)
        {
          // A cached entry matches when its Limit is at least the requested one. For example,
          // cached Limit 50 and requested 10 means each list is cut to 10.
          if (cachedScore.Limit != limit)
          {
            cachedScore = TrimToLimit(cachedScore, limit);
          }

          onCompleteCallback.Invoke(true, null, cachedScore);
          return;
        }
      }

      // failIfPendingSubmitFails is part of the key, so requests that differ only in it run
      // separately.
      var retrieveScoresParameters = new RetrieveScoresParameters(leaderboardID, includeScoresNearPlayer,
                                                                  failIfPendingSubmitFails, friendsOnly,
                                                                  limit, startRank, fromDate, toDate);

      // Already pending score request, so add this one to list and return
      if (pendingScoreRequests.ContainsKey(retrieveScoresParameters))
      {
        pendingScoreRequests[retrieveScoresParameters].Add(onCompleteCallback);
        return;
      }

      pendingScoreRequests.Add(retrieveScoresParameters, new List<RetrieveScoreHandler> { onCompleteCallback });

      RetrieveScoresImpl(platformLeaderboardID, retrieveScoresParameters,
                         includeScoresNearPlayer, failIfPendingSubmitFails, friendsOnly,
                         limit, startRank, fromDate, toDate);
    }

    /// <summary>
    /// Validates the ID, rejects a non-incremental score that is no improvement, folds in any
    /// cached value, then marks the score as processing and sends it once the connection check
    /// passes.
    /// </summary>
    public void SubmitScore(string leaderboardID, int score, SubmitScoreToDBHandler onCompleteCallback)
    {
      LeaderboardConfigData leaderboardData = leaderboardConfiguration.GetLeaderboardByID(leaderboardID);
      if (leaderboardData == null)
      {
        onCompleteCallback.Invoke(false, new RequestError(INVALID_LEADERBOARD_ID), null);
        return;
      }

      string platformLeaderboardID = leaderboardData.PlatformLeaderboardID;

      // Vetoed with INVALID_STATE when either container already holds the same score or a better
      // one. For example, with HigherIsBetter, cached 120 and submitted 100, cachedHigher is true
      // and the submit is rejected.
      if (!leaderboardData.IsIncremental)
      {
        // Current submit data is already higher or lower, depending, so a higher or lower value should be vetoed.
        bool submitDataIsApproximatelyCurrent = (processingSubmitData.ContainsKey(platformLeaderboardID) && processingSubmitData.GetInt(platformLeaderboardID, -1) == score) ||
                                                (cachedSubmitData.ContainsKey(platformLeaderboardID) && cachedSubmitData.GetInt(platformLeaderboardID, -1) == score);
        bool cachedHigher = (processingSubmitData.ContainsKey(platformLeaderboardID) && processingSubmitData.GetInt(platformLeaderboardID, -1) > score) ||
                            (cachedSubmitData.ContainsKey(platformLeaderboardID) && cachedSubmitData.GetInt(platformLeaderboardID, -1) > score);
        bool cachedLower  = (processingSubmitData.ContainsKey(platformLeaderboardID) && processingSubmitData.GetInt(platformLeaderboardID, -1) < score) ||
                            (cachedSubmitData.ContainsKey(platformLeaderboardID) && cachedSubmitData.GetInt(platformLeaderboardID, -1) < score);

        if (             submitDataIsApproximatelyCurrent ||
            (leaderboardData.HigherIsBetter &&  cachedHigher) ||
            (!leaderboardData.HigherIsBetter && cachedLower) )
        {
          int cachedValue = processingSubmitData.ContainsKey(platformLeaderboardID) ? processingSubmitData.GetInt(platformLeaderboardID, -1) : cachedSubmitData.GetInt(platformLeaderboardID, -1);
          onCompleteCallback.Invoke(false, new RequestError("INVALID_STATE"), null);
          return;
        }
      }

      // There will only ever be one missing submit for each platformLeaderboardID.
      // Cached submits is happening BEFORE the current submission begins processing.
      // If we already have a cached submit for this purpose, cancel it. This means that we are adding to it rather than making it stale.
      // If we start sending the cached value, push the submit back to the offline cache.
      if (cachedSubmitData.ContainsKey(platformLeaderboardID))
      {
        // Reaching here, a non-incremental cached value is worse than the new score, so it is
        // simply dropped. An incremental one is added instead: cached 5 plus new 3 sends 8.
        // Removing the key keeps it from being sent twice.
        if (leaderboardData.IsIncremental)
        {
          score += cachedSubmitData.GetInt(platformLeaderboardID, 0);
        }
        cachedSubmitData.RemoveKey(platformLeaderboardID);
        localDataManager.Save(scoreServerData);
      }

      // Only open-ended results are dropped; results with a ToDate stay until they expire.
      InvalidateCachedRetrievedScore(platformLeaderboardID);

      // Only clears processing if the key still holds this score. A later submit to the same
      // leaderboard may have overwritten it and still be in flight.
      SubmitScoreToDBHandler handler = (success, error, newUserScore) => {

        // Submit has finished processing and is no longer in danger
        if (processingSubmitData.GetInt(platformLeaderboardID, -1) == score)
        {
          processingSubmitData.RemoveKey(platformLeaderboardID);
          localDataManager.Save(scoreServerData);
        }

        // On failure, error is read without a null check. Any failure other than
        // NO_LONGER_AVAILABLE goes back to the cache for a later retry.
        if (!success && error.ErrorType != "NO_LONGER_AVAILABLE")
        {
          CacheSubmit(leaderboardID, score);
        }

        onCompleteCallback.Invoke(success, error, newUserScore);

        if (success && ScoreSubmittedEvent != null)
        {
          ScoreSubmittedEvent(platformLeaderboardID, score, newUserScore);
        }

        // Waiting retrievals are released only once no submit of any leaderboard is still
        // processing.
        if (processingSubmitData.GetKeys().Length == 0 && submitScoresCompletedEvent != null)
        {
          DispatchSubmitScoresCompletedEvent(success);
        }
      };

      
      // Setup processing here in case multiple submits are made.
      processingSubmitData.Set(platformLeaderboardID, score);
      // Marked before the connection check, so a retrieval started meanwhile already sees this
      // leaderboard as having a pending submit.
      localDataManager.Save(scoreServerData);
      
      ConnectionChecker.CheckCallback connectionCheckCallback = (success, error) =>  {
        if (success)
        {
          PerformSubmitScore(platformLeaderboardID, score, handler);
        }
        else
        {
          handler.Invoke(false, new RequestError(error), null);
        }
      };

      connectionChecker.CheckConnection(connectionCheckCallback, true, false);
    }

    /// <summary>
    /// Sends now if the ping server reports a connection. Otherwise it pings, and
    /// OnPingCompletedEvent either sends or releases waiters with failure.
    /// </summary>
    public void SubmitCachedScores()
    {
      if (pingServer.HasConnection)
      {
        PerformSubmitCachedScores();
      }
      else
      {
        pingServer.Ping();
      }
    }

    /// <summary>
    /// Only drops a cached, not-yet-sent score; a submit already in flight is untouched. An unknown
    /// ID does nothing.
    /// </summary>
    public void CancelScoreSubmission(string leaderboardID)
    {
      LeaderboardConfigData leaderboardData = leaderboardConfiguration.GetLeaderboardByID(leaderboardID);
      if (leaderboardData == null)
      {
        return;
      }

      string platformLeaderboardID = leaderboardData.PlatformLeaderboardID;

      if (cachedSubmitData.ContainsKey(platformLeaderboardID))
      {
        cachedSubmitData.RemoveKey(platformLeaderboardID);
        localDataManager.Save(scoreServerData);
      }
    }

    private void RetrieveScoresImpl(string platformLeaderboardID, RetrieveScoresParameters parameters,
                                    bool includeScoresNearPlayer = true, bool failIfPendingSubmitFails = true,
                                    bool friendsOnly = false, int limit = 10, int startRank = 1,
                                    DateTime? fromDate = null, DateTime? toDate = null)
    {
      // Caches a successful result, then finishes every caller that joined. The entry is removed
      // before the callbacks run, so a callback calling RetrieveScores again starts a fresh
      // request.
      RetrieveScoreHandler retrieveScoreHandler = (success, error, score) => {
        if (success)
        {
          CacheRetrievedScore(score, includeScoresNearPlayer, friendsOnly, limit,
                              startRank, fromDate, toDate);
        }

        var pendingHandlerList = pendingScoreRequests[parameters];
        pendingScoreRequests.Remove(parameters);
        foreach (var pendingScoreRequest in pendingHandlerList)
        {
          pendingScoreRequest.Invoke(success, error, score);
        }
      };

      // A range whose ToDate has already passed skips the pending-submit check. This early value
      // only feeds checkInternetOnly; it is worked out again inside the callback because submits
      // may change during the check.
      bool pendingSubmits = toDate == null || toDate > DateTime.UtcNow ?
                            cachedSubmitData.ContainsKey(platformLeaderboardID) || processingSubmitData.ContainsKey(platformLeaderboardID) :
                            false;

      ConnectionChecker.CheckCallback checkConnectionCallback = delegate(bool success, Error error)
      {
        if (success)
        {
          pendingSubmits = toDate == null || toDate > DateTime.UtcNow ?
                           cachedSubmitData.ContainsKey(platformLeaderboardID) || processingSubmitData.ContainsKey(platformLeaderboardID) :
                           false;
          if (pendingSubmits)
          {
            // Runs after submits finish. If the leaderboard still has a cached or processing
            // score, it either fails the request or retrieves anyway, depending on
            // failIfPendingSubmitFails.
            Action<bool> submitScoresCompletedCallback = submitSuccess => {
              if (cachedSubmitData.ContainsKey(platformLeaderboardID) || processingSubmitData.ContainsKey(platformLeaderboardID))
              {
                if (failIfPendingSubmitFails)
                {
                  retrieveScoreHandler.Invoke(false, new RequestError("INVALID_STATE", "cached submit failed"), null);
                }
                else
                {
                  PerformRetrieveScores(platformLeaderboardID, retrieveScoreHandler, includeScoresNearPlayer,
                                        friendsOnly, limit, startRank, fromDate, toDate);
                }
              }
              else
              {
                PerformRetrieveScores(platformLeaderboardID, retrieveScoreHandler, includeScoresNearPlayer,
                                      friendsOnly, limit, startRank, fromDate, toDate);
              }
            };
            submitScoresCompletedEvent += submitScoresCompletedCallback;

            // A processing-only submit needs no resend; its own handler dispatches the completed
            // event when it returns.
            if (cachedSubmitData.ContainsKey(platformLeaderboardID))
            {
              SubmitCachedScores();
            }
          }
          else
          {
            PerformRetrieveScores(platformLeaderboardID, retrieveScoreHandler, includeScoresNearPlayer,
                                  friendsOnly, limit, startRank, fromDate, toDate);
          }
        }
        else
        {
          retrieveScoreHandler.Invoke(false, new RequestError(error), null);
        }
      };

      // Passed where SubmitScore always passes true. It is set for friends-only or near-player
      // queries, or when a failed pending submit would fail the request.
      bool checkInternetOnly = friendsOnly || includeScoresNearPlayer ||
                               (pendingSubmits && failIfPendingSubmitFails);
      connectionChecker.CheckConnection(checkConnectionCallback, checkInternetOnly, false);
    }

    /// <summary>
    /// Merges a failed score into the cache. An incremental score is added to the cached one; a
    /// non-incremental score replaces it only if better. With HigherIsBetter and cached 80, a
    /// failed 100 is stored, while a failed 60 leaves 80.
    /// </summary>
    private void CacheSubmit(string leaderboardID, int score)
    {
      LeaderboardConfigData leaderboardData = leaderboardConfiguration.GetLeaderboardByID(leaderboardID);
      string platformLeaderboardID = leaderboardData.PlatformLeaderboardID;

      if (cachedSubmitData.ContainsKey(platformLeaderboardID))
      {
        if (leaderboardData.IsIncremental)
        {
          score += cachedSubmitData.GetInt(platformLeaderboardID, -1);
          cachedSubmitData.Set(platformLeaderboardID, score);
          localDataManager.Save(scoreServerData);
        }
        else if ( (leaderboardData.HigherIsBetter && cachedSubmitData.GetInt(platformLeaderboardID, -1) < score) ||
                  (!leaderboardData.HigherIsBetter && cachedSubmitData.GetInt(platformLeaderboardID, -1) > score) )
        {
          cachedSubmitData.Set(platformLeaderboardID, score);
          localDataManager.Save(scoreServerData);
        }
      }
      else
      {
        cachedSubmitData.Set(platformLeaderboardID, score);
        localDataManager.Save(scoreServerData);
      }
    }

    private void OnPingCompletedEvent(IPingServer instance, bool success, double serverTime)
    {
      if (success)
      {
        PerformSubmitCachedScores();
      }
      else
      {
        DispatchSubmitScoresCompletedEvent(false);
      }
    }

    /// <summary>
    /// The event is copied and cleared before invoking, so a subscriber added during the loop waits
    /// for the next dispatch rather than running now.
    /// </summary>
    private void DispatchSubmitScoresCompletedEvent(bool success)
    {
      if (submitScoresCompletedEvent == null)
      {
        return;
      }

      Delegate[] invocationList = submitScoresCompletedEvent.GetInvocationList();
      submitScoresCompletedEvent = null;
      foreach (Delegate handler in invocationList)
      {
        handler.DynamicInvoke(success);
      }
    }

    /// <summary>
    /// The cache is copied and then cleared in memory before resubmitting. Otherwise SubmitScore
    /// would treat each value as an older cached one: an incremental score would be added to
    /// itself, and a non-incremental one would be vetoed as equal. Each value goes back through
    /// SubmitScore, which marks it processing, saves, and recaches it on failure.
    /// </summary>
    private void PerformSubmitCachedScores()
    {
      if (cachedSubmitData.Count == 0)
      {
        return;
      }

      // Transfer from cached to processing happens in SubmitScore

      Dictionary<string, int> submitData = new Dictionary<string, int>();
      foreach (var key in cachedSubmitData.GetKeys())
      {
        submitData.Add(key, cachedSubmitData.GetInt(key, -1));
      }

      cachedSubmitData.Clear();

      foreach (var key in submitData.Keys)
      {
        SubmitScoreToDBHandler cachedSubmitCompleteCallback = (success, error, newUserScore) => {
          // Do nothing for cached submit. No signals or event handlers.
        };

        SubmitScore(leaderboardConfiguration.GetLeaderboardIDFromPlatformLeaderboardID(key), submitData[key], cachedSubmitCompleteCallback);
      }
    }

    private void CacheRetrievedScore(HighscoreData score, bool includeScoresNearPlayer = true, bool friendsOnly = false, 
                                     int limit = 10, int startRank = 1, DateTime? fromDate = null, DateTime? toDate = null)
    {
      // Removes older entries for the same query, matched on the returned score's Limit and
      // StartRank. An older entry is kept only when it lacks near-player scores and the new one
      // has them.
      for (int i = cachedRetrievedScores.Count - 1; i >= 0; i--)
      {
        CachedHighscoreData cachedScore = cachedRetrievedScores[i];
        if (cachedScore.LeaderboardID == score.LeaderboardID &&
            cachedScore.FromDate == fromDate && 
            cachedScore.Limit == score.Limit && 
            cachedScore.StartRank == score.StartRank &&
            cachedScore.ToDate == toDate &&
            cachedScore.FriendsOnly == friendsOnly)
        {
          if (cachedScore.IncludeScoresNearPlayer || !includeScoresNearPlayer)
          {
            cachedRetrievedScores.RemoveAt(i);
          }
        }
      }

      // Stamped with local DateTime.Now, which GetCachedRetrievedScore compares against for
      // expiry. The caller's limit is stored.
      CachedHighscoreData newCachedScore = new CachedHighscoreData(DateTime.Now, score, includeScoresNearPlayer,
                                                                   friendsOnly, limit, startRank, fromDate, toDate);
      cachedRetrievedScores.Add(newCachedScore);
    }

    /// <summary>
    /// Searches newest first, so the most recent match wins. Expired dated entries visited before
    /// that match are removed on the way. An entry holding near-player scores also serves requests
    /// that do not ask for them.
    /// </summary>
    private HighscoreData GetCachedRetrievedScore(string leaderboardID, bool includeScoresNearPlayer = true,
                                                  bool friendsOnly = false, int limit = 10, int startRank = 1,
                                                  DateTime? fromDate = null, DateTime? toDate = null)
    {
      DateTime now = DateTime.Now;

      // Run in reverse to make removing them easier.
      // This also ensures we will find (and not purge) the most recent entry
      for (int i = cachedRetrievedScores.Count - 1; i >= 0; i--)
      {
        CachedHighscoreData cachedScore = cachedRetrievedScores[i];
        if (cachedScore.ToDate != null)
        {
          TimeSpan timeSpan = now - cachedScore.CacheTime;
          if (timeSpan.TotalSeconds >= cacheRetrievedScoresExpirationSeconds)
          {
            cachedRetrievedScores.RemoveAt(i);
            continue;
          }
        }

        if (cachedScore.LeaderboardID == leaderboardID &&
            cachedScore.FromDate == fromDate && cachedScore.Limit >= limit && 
            cachedScore.StartRank == startRank &&
            cachedScore.ToDate == toDate &&
            cachedScore.FriendsOnly == friendsOnly)
        {
          if (cachedScore.IncludeScoresNearPlayer || !includeScoresNearPlayer)
          {
            return cachedScore.Highscores;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Drops only the open-ended results (no ToDate) for this platform ID.
    /// </summary>
    private void InvalidateCachedRetrievedScore(string leaderboardID)
    {
      for (int i = cachedRetrievedScores.Count - 1; i >= 0; i--)
      {
        CachedHighscoreData cachedScore = cachedRetrievedScores[i];
        if (cachedScore.LeaderboardID == leaderboardID)
        {
          if (cachedScore.ToDate == null)
          {
            cachedRetrievedScores.RemoveAt(i);
          }
        }
      }
    }

    /// <summary>
    /// Keeps the last limit entries of BetterThanYou, in order, and the first limit of WorseThanYou
    /// and Scores. With five better entries and limit 2, entries 3 and 4 are kept. The new Limit is
    /// stored in the result.
    /// </summary>
    private HighscoreData TrimToLimit(HighscoreData score, int limit)
    {
      var betterThanYou = new List<UserScore>();
      var worseThanYou = new List<UserScore>();
      var scores = new List<UserScore>();

      int counter = 0;
      while (betterThanYou.Count < limit && score.BetterThanYou.Length > betterThanYou.Count)
      {
        betterThanYou.Insert(0, score.BetterThanYou[score.BetterThanYou.Length - counter - 1]);
        counter++;
      }
      counter = 0;
      while (worseThanYou.Count < limit && score.WorseThanYou.Length > worseThanYou.Count)
      {
        worseThanYou.Add(score.WorseThanYou[counter]);
        counter++;
      }
      counter = 0;
      while (scores.Count < limit && score.Scores.Length > scores.Count)
      {
        scores.Add(score.Scores[counter]);
        counter++;
      }

      return new HighscoreData(score.LeaderboardID, score.UserScore, scores.ToArray(), betterThanYou.ToArray(),
                               worseThanYou.ToArray(), limit, score.StartRank, score.FriendsOnly, score.Total);
    }
  }
}
