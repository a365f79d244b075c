/*
 * Wraps Unity's social platform API as a service: authentication, loading users, achievements and
 * scores, and reporting progress and scores all finish through callbacks, while achievement and
 * leaderboard objects are created synchronously and the two UI calls return nothing.
 */
using System;
using UnityEngine.SocialPlatforms;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Social
{
    public interface ISocialService : IService {

        // expose unity api
        ISocialPlatform Active { get; }
        ILocalUser LocalUser { get; }

        void Authenticate (Action<bool> callback);
        void LoadUsers (string[] userIDs, Action<IUserProfile[]> callback);
        void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback);
        void LoadAchievements (Action<IAchievement[]> callback);
        void ReportProgress (string achievementID, double progress, Action<bool> callback);
        IAchievement CreateAchievement ();
        void ShowAchievementsUI ();
        ILeaderboard CreateLeaderboard ();
        void LoadScores (string leaderboardID, Action<IScore[]> callback);
        void ReportScore (long score, string leaderboardID, Action<bool> callback);
        void ShowLeaderboardUI ();
    }
}
