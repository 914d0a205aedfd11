// Stand-in for Google Play Games (no Google services here): sign-in as PLAY_GAMES_ACCOUNT; achievements, leaderboard and saved slots in plain files of the cloud folder PLAY_GAMES_CLOUD.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface OnStateLoadedListener
    {
        void OnStateLoaded(bool success, int slot, byte[] data);
        byte[] OnStateConflict(int slot, byte[] local, byte[] server);
        void OnStateSaved(bool success, int slot);
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        static PlayGamesPlatform instance;
        readonly PlayGamesUser user = new PlayGamesUser();

        static PlayGamesPlatform()
        {
            Host.Resetting += () => instance = null;
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void SignOut()
        {
            user.account = null;
            if (DebugLogEnabled)
                Debug.Log("[play games] signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achieve(achievementID, old => Math.Max(old, progress), callback);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Achieve(achievementID, old => old + steps, callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
                Update(Path.Combine(Cloud, "leaderboard.txt"), board + "|" + user.account, old => Math.Max(old, score));
            callback(user.authenticated);
        }

        public void ShowAchievementsUI()
        {
            // Only writes the account's achievements to the log, where the Play Games plugin opens
            // its achievements screen.
            if (user.authenticated)
                foreach (var pair in Read(AccountFile("achievements.txt")))
                    Debug.Log("[achievement] " + pair.Key + " " + pair.Value);
        }

        public void ShowLeaderboardUI()
        {
            // Lists every account's scores in the log, whether or not anyone is signed in, where
            // the plugin opens its leaderboard screen.
            foreach (var pair in Read(Path.Combine(Cloud, "leaderboard.txt")).OrderByDescending(p => p.Value))
                Debug.Log("[leaderboard] " + pair.Key.Replace('|', ' ') + " " + pair.Value);
        }

        /// <summary>Saves the slot; over a slot written since this device last read it, saves what OnStateConflict returns.</summary>
        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            if (!user.authenticated)
            {
                listener.OnStateSaved(false, slot);
                return;
            }
            string file = AccountFile("slot" + slot + ".bin");
            double version = Version(slot);
            if (version > Read(DeviceFile).GetValueOrDefault(user.account + "|" + slot))
                data = listener.OnStateConflict(slot, data, File.ReadAllBytes(file));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
            Update(AccountFile("versions.txt"), slot.ToString(), old => version + 1);
            Update(DeviceFile, user.account + "|" + slot, old => version + 1);
            listener.OnStateSaved(true, slot);
        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            string file = user.authenticated ? AccountFile("slot" + slot + ".bin") : null;
            if (file == null || !File.Exists(file))
            {
                listener.OnStateLoaded(false, slot, null);
                return;
            }
            double version = Version(slot);
            Update(DeviceFile, user.account + "|" + slot, old => version);
            listener.OnStateLoaded(true, slot, File.ReadAllBytes(file));
        }

        void Achieve(string id, Func<double, double> change, Action<bool> callback)
        {
            if (user.authenticated)
                Update(AccountFile("achievements.txt"), id, change);
            callback(user.authenticated);
        }

        double Version(int slot)
        {
            return Read(AccountFile("versions.txt")).GetValueOrDefault(slot.ToString());
        }

        static string Cloud
        {
            get { return Environment.GetEnvironmentVariable("PLAY_GAMES_CLOUD") ?? Path.Combine(Application.persistentDataPath, "cloud"); }
        }

        static string DeviceFile
        {
            get { return Path.Combine(Application.persistentDataPath, "playgames.txt"); }
        }

        string AccountFile(string name)
        {
            return Path.Combine(Cloud, user.account, name);
        }

        // The files hold lines KEY|VALUE (the value after the last '|').
        static Dictionary<string, double> Read(string path)
        {
            var values = new Dictionary<string, double>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                    values[line.Substring(0, line.LastIndexOf('|'))] = double.Parse(line.Substring(line.LastIndexOf('|') + 1), CultureInfo.InvariantCulture);
            return values;
        }

        static void Update(string path, string key, Func<double, double> change)
        {
            var values = Read(path);
            values[key] = change(values.GetValueOrDefault(key));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, values.Select(p => p.Key + "|" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }

        class PlayGamesUser : ILocalUser
        {
            public string account;

            public bool authenticated
            {
                get { return account != null; }
            }

            public string userName
            {
                get { return account ?? ""; }
            }

            public string id
            {
                // The id is worked out from the account name on this device rather than issued by
                // Google.
                get { return account == null ? "" : "g" + account.Aggregate(17L, (h, c) => (h * 31 + c) % 1000000007); }
            }

            public void Authenticate(Action<bool> callback)
            {
                string name = Environment.GetEnvironmentVariable("PLAY_GAMES_ACCOUNT");
                account = string.IsNullOrEmpty(name) ? null : name;
                if (DebugLogEnabled)
                    Debug.Log(account != null ? "[play games] signed in as " + account : "[play games] sign-in failed: PLAY_GAMES_ACCOUNT is not set");
                // The callback comes back at once, with no sign-in screen, unlike the plugin's
                // Google sign-in.
                callback(account != null);
            }
        }
    }
}
