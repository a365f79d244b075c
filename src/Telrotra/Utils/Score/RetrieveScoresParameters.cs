/*
 * Holds the eight query settings of one score retrieval as a read-only value, so that two requests
 * can be compared field by field. ScoreServerBase uses it as the dictionary key that groups
 * identical in-flight retrievals.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.Score
{
  public struct RetrieveScoresParameters
  {
    public readonly string LeaderboardID;
    public readonly bool IncludeScoresNearPlayer;
    public readonly bool FailIfPendingSubmitFails;
    public readonly bool FriendsOnly;
    public readonly int Limit;
    public readonly int StartRank;
    public readonly DateTime? FromDate;
    public readonly DateTime? ToDate;

    public static bool operator ==(RetrieveScoresParameters x, RetrieveScoresParameters y)
    {
      return x.Equals(y);
    }

    public static bool operator !=(RetrieveScoresParameters x, RetrieveScoresParameters y)
    {
      return !x.Equals(y);
    }

    public RetrieveScoresParameters(string leaderboardID, bool includeScoresNearPlayer = true,
                                    bool failIfPendingSubmitFails = true, bool friendsOnly = false,
                                    int limit = 10, int startRank = 1,
                                    DateTime? fromDate = null, DateTime? toDate = null)
    {
      LeaderboardID = leaderboardID;
      IncludeScoresNearPlayer = includeScoresNearPlayer;
      FailIfPendingSubmitFails = failIfPendingSubmitFails;
      FriendsOnly = friendsOnly;
      Limit = limit;
      StartRank = startRank;
      FromDate = fromDate;
      ToDate = toDate;
    }

    /// <summary>
    /// Equal only to another boxed RetrieveScoresParameters whose eight fields all match; two null
    /// dates count as equal, and a null date against a set date does not.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is RetrieveScoresParameters))
      {
        return false;
      }

      RetrieveScoresParameters other = (RetrieveScoresParameters)obj;
      return LeaderboardID == other.LeaderboardID &&
             IncludeScoresNearPlayer == other.IncludeScoresNearPlayer &&
             FailIfPendingSubmitFails == other.FailIfPendingSubmitFails &&
             FriendsOnly == other.FriendsOnly &&
             Limit == other.Limit &&
             StartRank == other.StartRank &&
             FromDate == other.FromDate &&
             ToDate == other.ToDate;
    }

    /// <summary>
    /// Adds up the eight field hash codes and integer-divides the sum by 8; RoundToInt leaves the
    /// whole-number result as it is. Values that Equals treats as equal give the same sum, so they
    /// hash the same.
    /// </summary>
    public override int GetHashCode()
    {
      return Mathf.RoundToInt((LeaderboardID.GetHashCode() + IncludeScoresNearPlayer.GetHashCode() +
                               FailIfPendingSubmitFails.GetHashCode() + FriendsOnly.GetHashCode() +
                               Limit.GetHashCode() + StartRank.GetHashCode() +
                               FromDate.GetHashCode() + ToDate.GetHashCode()) / 8);
    }
  }
}
