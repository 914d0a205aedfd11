/*
 * Drives the example game's online services through console commands: Play Games sign-in and cloud
 * save, achievements and the leaderboard, the store, ads and Facebook. Each test sets the
 * environment variables that GameTest clears (the Play Games account, the cloud folder, the
 * Facebook account), starts the game, runs commands, then checks the console output, the values
 * `show` prints and the saved prefs. Calling Start again reads back what the previous start saved.
 * StartAt with another folder plays a second device that shares the same account and cloud folder.
 * The output writer is never cleared within a test, so Count tallies events across every start.
 */
using System;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

namespace Game.Tests
{
    public class ServiceTests : GameTest
    {
        /// <summary>
        /// GameTest clears these variables before and after each test, so a value set here lasts
        /// only for the current test.
        /// </summary>
        static void Set(string name, string value)
        {
            Environment.SetEnvironmentVariable(name, value);
        }

        // to a world and back: the menu starts again in the same session
        void Away()
        {
            // The 3-second wait covers the loading screen's 2-second delay before World1; the
            // 1-second wait lets the menu finish starting before the next command.
            Run("send LoadWorld LoadWorldId 5", "wait 3", "send InGameMenu MainMenu", "wait 1");
        }

        /// <summary>
        /// Counts matching lines over the whole test's output, earlier starts included; a line that
        /// contains the part twice still counts once.
        /// </summary>
        int Count(string part)
        {
            return Output.Split('\n').Count(l => l.Contains(part));
        }

        // Job 21: sign in by the save panel, save, sign in again and load with the bonus, save when asked, silent sign-in, stats, sign out.
        [Fact]
        public void CloudSaveSignsInLoadsSavesAndSignsOut()
        {
            // The account the Play Games sign-in uses; with it unset, sign-in fails (see
            // SignInFailuresSaySo).
            Set("PLAY_GAMES_ACCOUNT", "alice");
            Start("wait 1", "send GPCloudSave ShowSaveGamePanel", "send MenuManager IncreaseCells CellsInput",
                "send GPCloudSave SaveState", "send MenuManager OverWriteProgress", "send GPCloudSave AcceptLogin");
            Assert.StartsWith("Congratulations!", Shown("PopupMessageText"));
            // One frame later the popup has moved on to the save message checked below, and the
            // user name and panel title are shown.
            Run("wait 0.1");
            Assert.Equal("alice", Shown("GoogleUser"));
            Assert.Equal("Cloud save", Shown("SaveGameTitle"));
            // The 1000 cells added and saved before OverWriteProgress zeroed them come back with
            // the load, plus the 300 bonus: 1000 + 300 = 1300.
            Assert.Equal("1300", Shown("CellsText"));
            // the first sign-in by login moves the score to the best run's once, and saves
            Assert.Equal("Data saved!", Shown("PopupMessageText"));
            Assert.True(Prefs.GetBool(HashIDs.VersionUpdate10, false));

            Run("send MenuManager IncreaseCells CellsInput", "send MenuManager SelectCharacter", "wait 0.1",
                "send MenuManager IncreaseCells CellsInput", "send MenuManager ExitGame");
            // ExitGame saves to the cloud while signed in, so the same popup appears again.
            Assert.Equal("Data saved!", Shown("PopupMessageText"));
            // A start over the same folder, with the account still set, signs in without
            // AcceptLogin; the stats text lists each saved value, so the checks match only the
            // part before the slash.
            Start("wait 1", "send GPCloudSave ShowStats");
            Assert.Equal("alice", Shown("GoogleUser"));
            Assert.Equal("2300", Shown("CellsText"));
            Assert.Contains("PlayerCellsAmount: 2300 /", Shown("StatsText"));
            Assert.Contains("LoggedInToGoogle: True /", Shown("StatsText"));

            // After SignOut, further cells and a character selection are expected to leave the
            // shown balance at 2300.
            Run("send GPCloudSave SignOut", "send MenuManager IncreaseCells CellsInput", "send MenuManager SelectCharacter", "wait 0.1",
                "send GPCloudSave ShowSaveGamePanel");
            Assert.Contains("[play games] signed out", Output);
            Assert.Equal("2300", Shown("CellsText"));
        }

        // Job 22: achievements reported on the menu's start and a score by the call; both shown on request.
        [Fact]
        public void AchievementsAndLeaderboardAreReportedAndShown()
        {
            Set("PLAY_GAMES_ACCOUNT", "alice");
            // At this first start, ShowAchievements prints no report, while ReportScore goes
            // straight to the leaderboard under the placeholder id with the account name.
            Start("wait 1", "send GPCloudSave ShowAchievements", "send GPCloudSave ReportScore 500", "send GPCloudSave ShowLeaderboardUI");
            Assert.Contains("[leaderboard] LEADERBOARD_ID_PLACEHOLDER alice 500", Output);
            Assert.DoesNotContain("[achievement]", Output);

            // Returning to the menu starts it again in the same session, and this time the
            // achievements are reported: the login one as complete (100), the second-world one
            // with 1.
            Away();
            Run("send GPCloudSave ShowAchievements");
            Assert.Contains("[achievement] " + AchievementsList.LoginToGooglePlayGames + " 100", Output);
            Assert.Contains("[achievement] " + AchievementsList.UnlockSecondWorld + " 1", Output);
        }

        // Job 23: the catalogue is set up; bought goods and cell packs reach the saved state.
        [Fact]
        public void StorePurchasesReachTheSavedState()
        {
            Start("wait 1");
            // The store's catalogue holds three items; GiveItem below stands in for a purchase of
            // two of them.
            Assert.Contains("[store] initialized with currency_cells, remove_ads, double_your_cells", Output);
            StoreInventory.GiveItem("remove_ads", 1);
            StoreInventory.GiveItem("currency_cells", 250);
            // ExitGame saves, so the next start can only find the ad flag and the 250 cells
            // through the saved state.
            Run("send MenuManager ExitGame");
            Start("wait 1");
            Assert.True(Prefs.GetBool(HashIDs.RemoveAds, false));
            Assert.Equal("250", Shown("CellsText"));
        }

        // Job 24: every fifth menu start shows an ad, none once remove_ads is bought; an ad pays for a revive.
        [Fact]
        public void AdsShowEveryFifthMenuStartAndRevive()
        {
            // TakeDamage 100 kills the player, and the video ad pays for the revive; GameResume
            // then plays on, with no game-over figures shown.
            Start("wait 1", "send LoadWorld LoadWorldId 5", "wait 3", "send Player TakeDamage 100", "wait 0.5",
                "send InGameMenu ActivateUnityAds true", "wait 0.5", "send InGameMenu ActivateRevive", "send InGameMenu GameResume", "wait 1");
            Assert.Equal(1, Count("[ad] video"));
            Assert.Null(Shown("GameOverDistance"));
            Assert.Equal("100%", Shown("HealthBarText"));
            Assert.False(ThirdPersonUserControl.Instance.playerDead);

            Run("background");
            // The first start set NumberOfActivatedAds to 2, and each later start adds 1 (see
            // MenuTests), so the fourth start reaches 5 and shows the loop's one menu ad: 1 revive
            // ad + 1 = 2.
            for (int i = 0; i < 3; i++)
            {
                Start("wait 1", "send MenuManager ExitGame");
            }
            Assert.Equal(2, Count("[ad] video"));

            StoreInventory.GiveItem("remove_ads", 1);
            Run("send MenuManager ExitGame");
            // These starts take the counter from 6 to 10, another multiple of five, but remove_ads
            // is owned, so the count stays at 2.
            for (int i = 0; i < 5; i++)
            {
                Start("wait 1", "send MenuManager ExitGame");
            }
            Assert.Equal(2, Count("[ad] video"));
        }

        // Job 25: login, name and picture, friends' scores with dares, challenge, invite, log out, share (logging in), post a high score.
        [Fact]
        public void FacebookLogsInListsFriendsAndPosts()
        {
            Set("FACEBOOK_ACCOUNT", "me1");
            string friends = Path.Combine(Data, "facebook.txt");
            // Each line is id|name|score; me1 matches FACEBOOK_ACCOUNT, so Mia is the player and
            // the other two are friends.
            File.WriteAllLines(friends, new[] { "me1|Mia|100", "f1|Finn|500", "f2|Ada|50" });
            // Four starts, so that the login question is expected on the fifth.
            for (int i = 0; i < 4; i++)
            {
                Start("wait 1", "send MenuManager ExitGame");
            }
            Start("wait 1");
            Assert.Equal("Connect to Facebook?", Shown("FacebookLoginQuestion"));
            Run("send FacebookIntegration CallFBInit", "wait 0.1", "send MenuManager FBMainDisplay", "wait 0.1");
            Assert.Equal("Mia", Shown("FBUserName"));
            Assert.Equal("texture Mia", Shown("FBUserPicture"));
            // Names and scores are listed by descending score: Finn 500, Mia 100, Ada 50.
            Assert.Equal(new[] { "Finn", "Mia", "Ada" }, All("FriendName"));
            Assert.Equal(new[] { "500", "100", "50" }, All("FriendScore"));
            // Three rows but only two dares: one per friend, none on the player's own row.
            Assert.Equal(2, All("DareButton").Length);

            Run("send MenuManager FBChallengeFriend HighScoreGrid item at (0,1)", "send MenuManager FBInviteFriends", "send MenuManager FBLogout");
            // The challenge goes to f1 alone, and the invite goes to both friends but never to the
            // player's own id.
            Assert.Contains("[facebook] request from me1: Challenge: I dare you to beat my score in Space Rush! to f1\n", Output);
            Assert.Contains("[facebook] request from me1: Invite friends: Come and play Space Rush with me! to f1, f2", Output);
            // GetBool's default is true, so a false result shows that logout wrote the flag.
            Assert.False(Prefs.GetBool(HashIDs.LoggedInToFacebook, true));

            // ShareScore runs while logged out; going back to the main menu writes the run's score
            // into the player's line of the friends file.
            Run("send LoadWorld LoadWorldId 5", "wait 3", "send InGameMenu ShareScore", "wait 2", "send InGameMenu MainMenu", "wait 0.5");
            Assert.Equal(1, Count("[facebook] feed from me1: Checkout my Space Rush greatness!"));
            Assert.Contains("me1|Mia|" + Prefs.GetLong(HashIDs.ScoreInOneRun, 0), File.ReadAllLines(friends));
        }

        // Rules: round trip between devices and conflict merge (larger counters, unlocks or-ed, server's character, flags only from the store, "Full" kept).
        [Fact]
        public void CloudSaveRoundTripAndConflictMerge()
        {
            Set("PLAY_GAMES_ACCOUNT", "alice");
            // Both device folders share this cloud folder, so device b can load what the first
            // device saved.
            Set("PLAY_GAMES_CLOUD", Path.Combine(Data, "cloud"));
            // 20000 cells, less 2000 for character 1 and 200 for the first shield upgrade, leaves
            // 17800 on this device.
            Start("wait 1", "send GPCloudSave ShowSaveGamePanel", "set CellsInput 20000", "send MenuManager IncreaseCells CellsInput",
                "send MenuManager NextCharacter", "send MenuManager BuyCharacter", "send MenuManager SelectCharacter", "send ShieldItem BuyItemUsingCells");
            StoreInventory.GiveItem("remove_ads", 1);
            Run("send GPCloudSave SaveState", "send MenuManager ExitGame");

            // Device b signs in through the panel and loads the cloud state along with the 300
            // sign-in bonus.
            StartAt(Path.Combine(Data, "b"), "wait 1", "send GPCloudSave ShowSaveGamePanel");
            Assert.Equal(1, Prefs.GetInt(HashIDs.CurrentSelectedCharacter, 0));
            Assert.True(Prefs.GetBool("PlayerUnlockedCharacter1", false));
            Assert.Equal(2f, Prefs.GetFloat("ShieldLevel", 0));
            Assert.Equal("400", Prefs.GetString("ShieldCost", ""));
            Assert.Equal(17800 + 300, Prefs.GetLong(HashIDs.PlayerCellsAmount, 0));
            // remove_ads was bought on the first device, but store flags are not taken from the
            // cloud.
            Assert.False(Prefs.GetBool(HashIDs.RemoveAds, true));
            StoreInventory.GiveItem("double_your_cells", 1);
            Run("send MenuManager IncreaseDistance DistanceInput", "send MenuManager NextCharacter", "send MenuManager NextCharacter",
                "send MenuManager BuyCharacter", "send MenuManager SelectCharacter", "send MagnetItem BuyItemUsingCells", "wait 0.1", "send MenuManager ExitGame");

            // Back on the first device: character 3 is bought but not selected, and five shield
            // upgrades take the shield to level 7 and cost "Full".
            Start("wait 1", "set CellsInput 20000", "send MenuManager IncreaseCells CellsInput", "send MenuManager NextCharacter",
                "send MenuManager NextCharacter", "send MenuManager BuyCharacter");
            for (int i = 0; i < 5; i++)
            {
                Run("send ShieldItem BuyItemUsingCells");
            }
            Social.localUser.Authenticate(ok => { }); // signed in, the slot not read since b wrote it
            Run("send GPCloudSave SaveState");
            Assert.Equal("Data saved!", Shown("PopupMessageText"));
            // double_your_cells was bought on device b, so again the flag does not travel.
            Assert.False(Prefs.GetBool(HashIDs.DoubleYourCells, true));
            // Device b loads the merged save: counters keep the larger value, unlocks are or-ed
            // (characters 1 and 2 from b, 3 from here), the selected character is b's 2, and level
            // 7 with "Full" is kept over b's level 2.
            StartAt(Path.Combine(Data, "b"), "wait 1");
            Assert.Equal(15400, Prefs.GetLong(HashIDs.PlayerCellsAmount, 0));
            Assert.Equal(1000, Prefs.GetLong(HashIDs.TotalDistance, 0));
            Assert.Equal(2, Prefs.GetInt(HashIDs.CurrentSelectedCharacter, 0));
            Assert.True(Prefs.GetBool("PlayerUnlockedCharacter1", false) && Prefs.GetBool("PlayerUnlockedCharacter2", false));
            Assert.True(Prefs.GetBool("PlayerUnlockedCharacter3", false));
            Assert.Equal(2f, Prefs.GetFloat("MagnetLevel", 0));
            Assert.Equal(7f, Prefs.GetFloat("ShieldLevel", 0));
            Assert.Equal("Full", Prefs.GetString("ShieldCost", ""));
        }

        // Rule: an incremental achievement gets only what grew since its last report; a signed-out start sends nothing.
        [Fact]
        public void IncrementalAchievementsSendOnlyTheDifference()
        {
            Set("PLAY_GAMES_ACCOUNT", "alice");
            Start("wait 1", "send GPCloudSave ShowAchievements");
            Away();
            Away();
            // A total of 2000 m is enough for XP 1 to reach 2, since each level needs 2000 m per
            // current level.
            Run("set DistanceInput 2000", "send MenuManager IncreaseDistance DistanceInput");
            Away();
            Run("send GPCloudSave ShowAchievements");
            Assert.Equal("2", Shown("XpText"));
            Assert.Contains("[achievement] " + AchievementsList.UnlockSecondWorld + " 2", Output);
            // The count kept in the prefs under the achievement's id is expected to match the
            // value reported.
            Assert.Equal(2, Prefs.GetLong(AchievementsList.UnlockSecondWorld, 0));
        }

        // Rules: a failed sign-in says so and clears the stored flag (no silent retry); the panels stay shut; Facebook likewise.
        [Fact]
        public void SignInFailuresSaySo()
        {
            Set("PLAY_GAMES_ACCOUNT", "alice");
            // The first start signs in through the panel, which stores the logged-in flag checked
            // next.
            Start("wait 1", "send GPCloudSave ShowSaveGamePanel", "send GPCloudSave SaveState", "send GPCloudSave LoadState", "send MenuManager ExitGame");
            Assert.True(Prefs.GetBool(HashIDs.LoggedInToGoogle, false));
            // With the account unset, the next start tries to sign in again and fails.
            Set("PLAY_GAMES_ACCOUNT", null);
            Start("wait 1");
            Assert.Contains("[play games] sign-in failed: PLAY_GAMES_ACCOUNT is not set", Output);
            Assert.Equal("Google Login failed!", Shown("PopupMessageText"));
            Assert.Equal("logged Out", Shown("GoogleUser"));
            // The default true makes this check prove that the failure cleared the flag.
            Assert.False(Prefs.GetBool(HashIDs.LoggedInToGoogle, true));

            Run("send GPCloudSave ShowSaveGamePanel");
            Assert.Equal("Login failed!", Shown("PopupMessageText"));
            Assert.Null(Shown("SaveGameTitle"));
            // With no sign-in, the leaderboard stays shut; FACEBOOK_ACCOUNT was never set, so the
            // Facebook init fails too.
            Run("send GPCloudSave ShowLeaderboardUI", "send FacebookIntegration CallFBInit");
            Assert.DoesNotContain("[leaderboard]", Output);
            Assert.Equal("Facebook login failed!", Shown("PopupMessageText"));
            Assert.False(Prefs.GetBool(HashIDs.LoggedInToFacebook, true));
        }
    }
}
