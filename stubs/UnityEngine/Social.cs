// Stand-in for the Unity engine's Social API (no engine here): calls go to the active platform, a local one that is never signed in until another is activated.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(System.Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, System.Action<bool> callback);
        void ReportScore(long score, string board, System.Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // No account here: sign-in and reports answer false.
    internal class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
        public string id { get { return ""; } }
        public void Authenticate(System.Action<bool> callback) { callback?.Invoke(false); }
        public void ReportProgress(string achievementID, double progress, System.Action<bool> callback) { callback?.Invoke(false); }
        public void ReportScore(long score, string board, System.Action<bool> callback) { callback?.Invoke(false); }
        public void ShowAchievementsUI() { System.Console.WriteLine("[social] no signed-in user: no achievements to show"); }
        public void ShowLeaderboardUI() { System.Console.WriteLine("[social] no signed-in user: no leaderboard to show"); }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new LocalPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, System.Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, System.Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
