// Stand-in of the Unity engine (UnityEngine.SocialPlatforms, Social): the local platform Unity uses where no game
// service is present. The local user authenticates at once; achievements and scores are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
    }

    public interface IScore
    {
        void ReportScore(Action<bool> callback);
        string leaderboardID { get; set; }
        long value { get; set; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        void LoadScores(Action<bool> callback);
        string id { get; set; }
        IScore[] scores { get; }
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
        void LoadScores(ILeaderboard board, Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        public UserProfile(string name, string id, bool friend) { userName = name; this.id = id; isFriend = friend; }
        public string userName { get; }
        public string id { get; }
        public bool isFriend { get; }
        public Texture2D image => null;
    }

    public class LocalUser : UserProfile, ILocalUser
    {
        internal LocalUser() : base("LocalUser", "0", false) { }
        public void Authenticate(Action<bool> callback) => Social.Active.Authenticate(this, callback);
        public IUserProfile[] friends => Array.Empty<IUserProfile>();
        public bool authenticated { get; internal set; }
    }

    public class Achievement : IAchievement
    {
        public Achievement() : this("unknown", 0.0) { }
        public Achievement(string id, double percentCompleted) { this.id = id; this.percentCompleted = percentCompleted; }
        public void ReportProgress(Action<bool> callback) => Social.ReportProgress(id, percentCompleted, callback);
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed => percentCompleted >= 100.0;
    }

    public class Score : IScore
    {
        public Score(string leaderboardID, long value) { this.leaderboardID = leaderboardID; this.value = value; userID = Social.localUser.id; }
        public void ReportScore(Action<bool> callback) => Social.ReportScore(value, leaderboardID, callback);
        public string leaderboardID { get; set; }
        public long value { get; set; }
        public string userID { get; }
        public int rank { get; internal set; }
    }

    public class Leaderboard : ILeaderboard
    {
        internal IScore[] loaded = Array.Empty<IScore>();
        public void LoadScores(Action<bool> callback) => Social.Active.LoadScores(this, callback);
        public string id { get; set; } = "";
        public IScore[] scores => (IScore[])loaded.Clone();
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
        public IAchievement CreateAchievement() => new Achievement();

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            scores.Add(new Score(board, score));
            callback?.Invoke(true);
        }

        IScore[] Ranked(string board)
        {
            Score[] ranked = scores.Where(s => s.leaderboardID == board).OrderByDescending(s => s.value).ToArray();
            for (int i = 0; i < ranked.Length; i++) ranked[i].rank = i + 1;
            return ranked.Cast<IScore>().ToArray();
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback) => callback?.Invoke(Ranked(leaderboardID));

        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            if (board is Leaderboard lb) lb.loaded = Ranked(board.id);
            callback?.Invoke(user.authenticated);
        }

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
