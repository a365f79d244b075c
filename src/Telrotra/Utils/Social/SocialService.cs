/*
 * Forwards every social-platform call, covering authentication, achievements, leaderboards, scores
 * and user profiles, unchanged to Unity's static UnityEngine.Social API, with no state or checks
 * of its own. Each member is virtual, so a subclass can replace any single call while the others
 * still reach the platform.
 */
using System;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Telrotra.Utils.Social
{
    public class SocialService : ISocialService, IService
    {
        /// <summary>
        /// Read on each access, so it reflects whatever platform UnityEngine.Social has active at
        /// that moment.
        /// </summary>
        public virtual ISocialPlatform Active => UnityEngine.Social.Active;
        public virtual ILocalUser LocalUser => UnityEngine.Social.localUser;

        public virtual void Authenticate(Action<bool> callback)
        {
            // Authentication goes through the local user, and the callback receives the success
            // flag the platform reports.
            UnityEngine.Social.localUser.Authenticate(callback);
        }

        public virtual IAchievement CreateAchievement()
        {
            return UnityEngine.Social.CreateAchievement();
        }

        public virtual ILeaderboard CreateLeaderboard()
        {
            return UnityEngine.Social.CreateLeaderboard();
        }

        public virtual void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            UnityEngine.Social.LoadAchievementDescriptions(callback);
        }

        public virtual void LoadAchievements(Action<IAchievement[]> callback)
        {
            UnityEngine.Social.LoadAchievements(callback);
        }

        public virtual void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            // Scores and achievement progress are sent against the identifiers passed in; nothing
            // here checks that those identifiers exist.
            UnityEngine.Social.LoadScores(leaderboardID, callback);
        }

        public virtual void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            UnityEngine.Social.LoadUsers(userIDs, callback);
        }

        public virtual void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            UnityEngine.Social.ReportProgress(achievementID, progress, callback);
        }

        public virtual void ReportScore(long score, string leaderboardID, Action<bool> callback)
        {
            UnityEngine.Social.ReportScore(score, leaderboardID, callback);
        }

        public virtual void ShowAchievementsUI()
        {
            UnityEngine.Social.ShowAchievementsUI();
        }

        public virtual void ShowLeaderboardUI()
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }
    }
}
