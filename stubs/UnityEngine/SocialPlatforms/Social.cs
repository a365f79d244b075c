// Stand-in of the Unity engine (UnityEngine.SocialPlatforms, Social): the local platform Unity uses where no game
// service is present. The local user authenticates at once; achievements and scores are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's IUserProfile declares userName, id, isFriend, state and image; this stub declares
    /// none of them, and UserProfile keeps its id internal.
    /// </summary>
    public interface IUserProfile
    {
    }

    /// <summary>
    /// Unity's ILocalUser also has friends, authenticated and underage; this stub has only
    /// Authenticate, and the authenticated flag is internal to LocalUser.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    /// <summary>
    /// Unity's IAchievement exposes id, percentCompleted, completed, hidden, lastReportedDate and
    /// ReportProgress; this stub exposes none of them, so progress can be reported only through
    /// Social.ReportProgress.
    /// </summary>
    public interface IAchievement
    {
    }

    public interface IAchievementDescription
    {
    }

    public interface IScore
    {
    }

    public interface ILeaderboard
    {
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        internal UserProfile(string id) { this.id = id; }
        internal string id { get; }
    }

    public class LocalUser : UserProfile, ILocalUser
    {
        internal LocalUser() : base("0") { }
        public void Authenticate(Action<bool> callback) => Social.Active.Authenticate(this, callback);
        internal bool authenticated { get; set; }
    }

    public class Achievement : IAchievement
    {
        internal Achievement(string id, double percentCompleted) { this.id = id; this.percentCompleted = percentCompleted; }
        internal string id { get; }
        internal double percentCompleted { get; set; }
    }

    public class Score : IScore
    {
        internal Score(string leaderboardID, long value) { this.leaderboardID = leaderboardID; this.value = value; }
        internal string leaderboardID { get; }
        internal long value { get; }
    }

    public class Leaderboard : ILeaderboard
    {
    }
}

namespace UnityEngine.SocialPlatforms.Local
{
    using Impl;

    /// <summary>The platform Unity falls back to: everything is kept in memory for the session; reports need the user authenticated.</summary>
    public class LocalPlatform : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        readonly List<Achievement> achievements = new List<Achievement>();
        readonly List<Score> scores = new List<Score>();

        public ILocalUser localUser => user;

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            this.user.authenticated = true;
            callback?.Invoke(true);
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
            => callback?.Invoke(userIDs.Where(id => id == user.id).Select(id => (IUserProfile)user).ToArray());

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            Achievement a = achievements.FirstOrDefault(x => x.id == achievementID);
            if (a == null) achievements.Add(a = new Achievement(achievementID, 0.0));
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            callback?.Invoke(true);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => callback?.Invoke(Array.Empty<IAchievementDescription>());
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(achievements.Cast<IAchievement>().ToArray());
        public IAchievement CreateAchievement() => new Achievement("unknown", 0.0);

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            scores.Add(new Score(board, score));
            callback?.Invoke(true);
        }

        /// <summary>The board's scores, highest first.</summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
            => callback?.Invoke(scores.Where(s => s.leaderboardID == leaderboardID).OrderByDescending(s => s.value).Cast<IScore>().ToArray());

        public ILeaderboard CreateLeaderboard() => new Leaderboard();
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine
{
    using SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get => active ??= new SocialPlatforms.Local.LocalPlatform();
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => Active.LoadAchievementDescriptions(callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) => Active.LoadScores(leaderboardID, callback);
        public static ILeaderboard CreateLeaderboard() => Active.CreateLeaderboard();
        public static IAchievement CreateAchievement() => Active.CreateAchievement();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
