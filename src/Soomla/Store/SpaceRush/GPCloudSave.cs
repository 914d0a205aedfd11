/*
 * Connects the game to Google Play Games through Unity's Social API. It handles sign-in,
 * leaderboard scores, achievements, and one cloud saved-game slot that mirrors selected
 * PlayerPrefs keys. SaveState packs those keys into a byte stream in a fixed order, and
 * OnStateLoaded and ResolveDataConflict read it back in exactly that order, so the three must
 * change together. Every successful sign-in path calls LoadState, and OnStateLoaded sets a flag
 * that FixedUpdate waits for before uploading. An upload is requested by setting
 * InGameMenu.Instance.saveWhenReady, which OnStateSaved clears once a save succeeds.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using System.Linq;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

namespace Soomla.Store.SpaceRush
{
    /// <summary>
    /// Implements OnStateLoadedListener so that `this` can be passed to UpdateState and LoadState,
    /// which report back through OnStateSaved, OnStateLoaded and OnStateConflict.
    /// </summary>
    public class GPCloudSave : MonoBehaviour, OnStateLoadedListener
    {
        public Text dataDisplay;
        public GameObject saveGamePanel;
        /// <summary>
        /// Holds the bytes most recently built by SaveState and handed to UpdateState.
        /// </summary>
        private byte[] mySaveState;

        public MenuManager menuManager;

        public Text debugText;

        public GameObject googleLoginPanel;

        /// <summary>
        /// Leaderboard ID that ReportScore posts to.
        /// </summary>
        private string leaderboard = "LEADERBOARD_ID_PLACEHOLDER";
        private string achievement = "ACHIEVEMENT_LOGIN_ID_PLACEHOLDER";
        private string incremental = "ACHIEVEMENT_PLAYED_ROUNDS_ID_PLACEHOLDER";

        public int incrementalCount = 5;

        /// <summary>
        /// Both operands are in local time: the epoch literal has unspecified kind, so ToLocalTime
        /// treats it as UTC and shifts it to the local zone. The difference is therefore the number
        /// of seconds since the Unix epoch. SaveState writes this as the first field of every save.
        /// </summary>
        private double ConvertToTimestamp(DateTime value)
        {
            //create Timespan by subtracting the value provided from
            //the Unix Epoch
            TimeSpan span = (value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());

            //return the total seconds (which is a UNIX timestamp)
            return span.TotalSeconds;
        }

        private static System.Action<bool> lm;

        void Awake()
        {

        }

        void Start()
        {
            // Makes the plugin log verbosely.
            PlayGamesPlatform.DebugLogEnabled = true;

            // Installs PlayGamesPlatform as Social.Active. Every cast of Social.Active to
            // PlayGamesPlatform in this class relies on this having run first.
            PlayGamesPlatform.Activate();

            // Runs before any sign-in attempt in Start, so the login achievement is only reported
            // here if the session was already authenticated.
            AchievementsUpdate();

            // A player who signed in before (flag kept in PlayerPrefs) is signed in again
            // automatically without the prompt.
            if (PlayerPrefs.GetBool(HashIDs.LoggedInToGoogle, false))
            {
                login();
            }
            else if (!Social.localUser.authenticated)
            {
                // Shows the sign-in prompt only on some launches, when the played-games count is a
                // multiple of AdsShowFrequency. With a frequency of 5, a count of 10 shows the
                // panel and 11 does not. The default of 1 applies when the key is absent.
                if (PlayerPrefs.GetLong(HashIDs.TotalPlayedGames, 1) % HashIDs.AdsShowFrequency == 0)
                    googleLoginPanel.SetActive(true);

            }

            // Only true here if authentication had already completed; the asynchronous login above
            // updates the label in its own callback.
            if (Social.localUser.authenticated)
                dataDisplay.text = "" + Social.localUser.userName;
        }

        public void AcceptLogin()
        {
            login();
        }

        /// <summary>
        /// Opens the save panel at once when signed in. Otherwise it signs in first and opens the
        /// panel only on success.
        /// </summary>
        public void ShowSaveGamePanel()
        {
            if (Social.localUser.authenticated)
            {
                saveGamePanel.SetActive(true);
            }
            else
            {
                Social.localUser.Authenticate(success =>
                    {
                        // The popup is raised inside the callback, so it appears after the
                        // authentication attempt has returned rather than before it.
                        menuManager.AddPopupMessage("Trying to Login", 2.0f);

                        if (success)
                        {
                            Debug.Log("You've successfully logged in");

                            dataDisplay.text = "" + Social.localUser.userName;

                            saveGamePanel.SetActive(true);

                            // Pulls the cloud copy right after sign-in so that FixedUpdate may
                            // upload afterwards.
                            LoadState();

                        }
                        else
                        {
                            Debug.Log("Login failed!!");

                            menuManager.AddPopupMessage("Login failed!", 3.0f);

                            dataDisplay.text = "logged Out";

                            // Clearing the flag stops Start from attempting an automatic sign-in
                            // on the next launch.
                            PlayerPrefs.SetBool(HashIDs.LoggedInToGoogle, false);
                        }
                    });
            }
        }

        /// <summary>
        /// Shared sign-in used by Start and by AcceptLogin from the prompt panel. On success it
        /// loads the cloud save and runs a one-time score migration.
        /// </summary>
        public void login()
        {
            Social.localUser.Authenticate(success =>
                {
                    menuManager.AddPopupMessage("Login in progress...", 5.0f);

                    if (success)
                    {
                        Debug.Log("You've successfully logged in");

                        dataDisplay.text = "" + Social.localUser.userName;

                        LoadState();

                        // One-time step guarded by a PlayerPrefs flag. It copies the best
                        // single-run score into PlayerScoreValue, marks the step done so it never
                        // repeats, and requests an upload.
                        if (!PlayerPrefs.GetBool(HashIDs.VersionUpdate10, false))
                        {
                            PlayerPrefs.SetLong(HashIDs.PlayerScoreValue, PlayerPrefs.GetLong(HashIDs.ScoreInOneRun, 0));
                            PlayerPrefs.SetBool(HashIDs.VersionUpdate10, true);

                            // FixedUpdate performs the actual upload once CloudDataLoadedOnce is
                            // set, so this request waits for the LoadState above to succeed.
                            InGameMenu.Instance.saveWhenReady = true;
                        }
                    }
                    else
                    {
                        Debug.Log("Login failed!");

                        dataDisplay.text = "logged Out";

                        menuManager.AddPopupMessage("Google Login failed!", 5.0f);

                        PlayerPrefs.SetBool(HashIDs.LoggedInToGoogle, false);
                    }
                });
        }

        public void ReportAchievement(string achievement)
        {
            // Reports 100 percent progress, which unlocks a standard achievement. A popup appears
            // only on success; failures are silent.
            Social.ReportProgress(achievement, 100.0f, (success) =>
                {
                    if (success)
                    {
                        menuManager.AddPopupMessage("Achievement Reported!", 3.0f);
                    }
                });
        }

        /// <summary>
        /// Adds steps to an incremental achievement and ignores the result.
        /// </summary>
        public void ReportIncrementalAchievement(string incremental, int steps)
        {
            ((PlayGamesPlatform)Social.Active).IncrementAchievement(incremental, steps, (success) =>
                {
                });
        }

        public void ReportIncrementalAchievement(Text steps)
        {
            // long.Parse throws on text that is not a whole number, including an empty field.
            long stepCount = long.Parse(steps.text);

            // A local counter stops further increments once 10 steps have been recorded. The step
            // count is cast to int for the plugin call.
            if (stepCount > 0 && PlayerPrefs.GetLong("testAchievements", 0) < 10)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_TEST_ID_PLACEHOLDER", (int)stepCount, (success) =>
                    {
                        if (success)
                        {
                            // The local counter advances only when the platform confirms the
                            // increment.
                            PlayerPrefs.SetLong("testAchievements", PlayerPrefs.GetLong("testAchievements", 0) + stepCount);

                            menuManager.AddPopupMessage("Test: " + PlayerPrefs.GetLong("testAchievements", 0), 3.0f);
                        }
                    });
            }
        }

        public void ReportScore(long score)
        {
            // Scores are sent only for an authenticated user; otherwise the call does nothing.
            if (Social.localUser.authenticated)
            {
                Social.ReportScore(score, leaderboard, (success) =>
                    {
                        if (success)
                        {
                            menuManager.AddPopupMessage("Score added to the Leaderboard.", 3.0f);
                        }
                    });
            }
        }

        /// <summary>
        /// Shows the leaderboard directly when signed in. Otherwise it signs in first and shows it
        /// only on success, loading the cloud save on the way.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                Social.localUser.Authenticate(success =>
                    {
                        if (success)
                        {
                            Debug.Log("You've successfully logged in");

                            dataDisplay.text = "" + Social.localUser.userName;

                            LoadState();

                            Social.ShowLeaderboardUI();

                        }
                        else 
                        {
                            Debug.Log("Logged failed!");

                            dataDisplay.text = "logged Out";

                            PlayerPrefs.SetBool(HashIDs.LoggedInToGoogle, false);
                        }
                    });
            }
        }

        /// <summary>
        /// Same pattern as ShowLeaderboardUI, but for the achievements screen, with a success
        /// popup.
        /// </summary>
        public void ShowAchievements()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                Social.localUser.Authenticate(success =>
                    {
                        if (success)
                        {
                            Debug.Log("You've successfully logged in");
                            menuManager.AddPopupMessage("Login successful.", 3.0f);

                            dataDisplay.text = "" + Social.localUser.userName;

                            LoadState();

                            Social.ShowAchievementsUI();

                        }
                        else
                        {
                            Debug.Log("Login failed!");

                            dataDisplay.text = "logged Out";

                            PlayerPrefs.SetBool(HashIDs.LoggedInToGoogle, false);
                        }
                    });
            }
        }

        public void SignOut()
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
        }

        /// <summary>
        /// Converts locally stored statistics into achievement reports. Threshold achievements are
        /// reported in full whenever their stat meets the limit, so they may be re-sent on every
        /// launch. Incremental achievements keep a PlayerPrefs counter, keyed by the achievement
        /// ID, of steps already sent, and send only the difference.
        /// </summary>
        private void AchievementsUpdate()
        {
            long diff;

            if (Social.localUser.authenticated)
            {
                ReportAchievement(AchievementsList.LoginToGooglePlayGames);
            }
            if (PlayerPrefs.GetLong(HashIDs.Pickup2PowerupsInOneRun, 0) >= 2)
            {
                ReportAchievement(AchievementsList.Pickup2PowerupsInOneRun);
            }

            if (PlayerPrefs.GetLong(HashIDs.ScoreInOneRun, 0) >= 1000)
            {
                ReportAchievement(AchievementsList.Score1000PointsInOneRun);
            }
            if (PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount, 0) >= 500)
            {
                ReportAchievement(AchievementsList.Collect500Cells);
            }
            if (PlayerPrefs.GetLong(HashIDs.ReachSpaceFighter, 0) >= 1)
            {
                ReportAchievement(AchievementsList.ReachSpaceFighterMission);
            }

            // Steps not yet sent equal the stat minus the counter. With 7 games played and 4
            // already sent, diff is 3.
            diff = PlayerPrefs.GetLong(HashIDs.TotalPlayedGames, 0) - PlayerPrefs.GetLong(AchievementsList.Beginner, 0);

            // Increments only when there is something new and the counter is below the
            // achievement's target, here 10. Once the counter reaches the target, no further calls
            // are made.
            if (diff > 0 && PlayerPrefs.GetLong(AchievementsList.Beginner, 0) < 10)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(AchievementsList.Beginner, (int)diff, (success) =>
                    {
                        if (success)
                        {
                            PlayerPrefs.SetLong(AchievementsList.Beginner, PlayerPrefs.GetLong(AchievementsList.Beginner, 0) + diff);
                        }
                    });
            }
            if (PlayerPrefs.GetLong(HashIDs.MaxCollectedCells, 0) >= 200)
            {
                ReportAchievement(AchievementsList.Collect200CellsInOneRun);
            }
            if (PlayerPrefs.GetLong(HashIDs.MaxSpentCells, 0) >= 2000)
            {
                ReportAchievement(AchievementsList.Spend2000Cells);
            }
            if (PlayerPrefs.GetLong(HashIDs.NumberOfUpgrades, 0) >= 1)
            {
                ReportAchievement(AchievementsList.UpgradeOnePowerup);
            }
            diff = PlayerPrefs.GetLong(HashIDs.NumberOfKilledRobots, 0) - PlayerPrefs.GetLong(AchievementsList.Hit10Robots, 0);

            if (diff > 0 && PlayerPrefs.GetLong(AchievementsList.Hit10Robots, 0) < 10)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(AchievementsList.Hit10Robots, (int)diff, (success) =>
                    {
                        if (success)
                        {
                            PlayerPrefs.SetLong(AchievementsList.Hit10Robots, PlayerPrefs.GetLong(AchievementsList.Hit10Robots, 0) + diff);
                        }
                    });
            }
            if (PlayerPrefs.GetLong(HashIDs.ScoreInOneRun, 0) >= 6000)
            {
                ReportAchievement(AchievementsList.Score6000PointsInOneRun);
            }
            diff = PlayerPrefs.GetLong(HashIDs.TotalPlayedGames, 0) - PlayerPrefs.GetLong(AchievementsList.Intermediate, 0);

            if (diff > 0 && PlayerPrefs.GetLong(AchievementsList.Intermediate, 0) < 30)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(AchievementsList.Intermediate, (int)diff, (success) =>
                    {
                        if (success)
                        {
                            PlayerPrefs.SetLong(AchievementsList.Intermediate, PlayerPrefs.GetLong(AchievementsList.Intermediate, 0) + diff);
                        }
                    });
            }
            if (PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount, 0) >= 2500)
            {
                ReportAchievement(AchievementsList.Collect2500Cells);
            }

            // The three world-unlock achievements are driven by Score.GetXP() rather than a
            // PlayerPrefs stat, each with its own target: 5, 10 and 15.
            diff = Score.GetXP() - PlayerPrefs.GetLong(AchievementsList.UnlockSecondWorld, 0);

            if (diff > 0 && PlayerPrefs.GetLong(AchievementsList.UnlockSecondWorld, 0) < 5)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(AchievementsList.UnlockSecondWorld, (int)diff, (success) =>
                    {
                        if (success)
                        {
                            PlayerPrefs.SetLong(AchievementsList.UnlockSecondWorld, PlayerPrefs.GetLong(AchievementsList.UnlockSecondWorld, 0) + diff);
                        }
                    });
            }
            if (PlayerPrefs.GetLong(HashIDs.BoughtCharacters, 0) >= 1)
            {
                ReportAchievement(AchievementsList.Buy1CharacterWithCells);
            }

            diff = Score.GetXP() - PlayerPrefs.GetLong(AchievementsList.UnlockThirdWorld, 0);

            if (diff > 0 && PlayerPrefs.GetLong(AchievementsList.UnlockThirdWorld, 0) < 10)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(AchievementsList.UnlockThirdWorld, (int)diff, (success) =>
                    {
                        if (success)
                        {
                            PlayerPrefs.SetLong(AchievementsList.UnlockThirdWorld, PlayerPrefs.GetLong(AchievementsList.UnlockThirdWorld, 0) + diff);
                        }
                    });
            }
            diff = PlayerPrefs.GetLong(HashIDs.TotalCollectedMagnets, 0) - PlayerPrefs.GetLong(AchievementsList.PickUp5CellMagnets, 0);

            if (diff > 0 && PlayerPrefs.GetLong(AchievementsList.PickUp5CellMagnets, 0) < 5)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(AchievementsList.PickUp5CellMagnets, (int)diff, (success) =>
                    {
                        if (success)
                        {
                            PlayerPrefs.SetLong(AchievementsList.PickUp5CellMagnets, PlayerPrefs.GetLong(AchievementsList.PickUp5CellMagnets, 0) + diff);
                        }
                    });
            }

            diff = PlayerPrefs.GetLong(HashIDs.TotalPlayedGames, 0) - PlayerPrefs.GetLong(AchievementsList.Expert, 0);

            if (diff > 0 && PlayerPrefs.GetLong(AchievementsList.Expert, 0) < 50)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(AchievementsList.Expert, (int)diff, (success) =>
                    {
                        if (success)
                        {
                            PlayerPrefs.SetLong(AchievementsList.Expert, PlayerPrefs.GetLong(AchievementsList.Expert, 0) + diff);
                        }
                    });
            }


            diff = Score.GetXP() - PlayerPrefs.GetLong(AchievementsList.UnlockFourthWorld, 0);

            if (diff > 0 && PlayerPrefs.GetLong(AchievementsList.UnlockFourthWorld, 0) < 15)
            {

                ((PlayGamesPlatform)Social.Active).IncrementAchievement(AchievementsList.UnlockFourthWorld, (int)diff, (success) =>
                    {
                        if (success)
                        {
                            PlayerPrefs.SetLong(AchievementsList.UnlockFourthWorld, PlayerPrefs.GetLong(AchievementsList.UnlockFourthWorld, 0) + diff);
                        }
                    });
            }

            // This per-run stat is cleared after it has been checked, so the two-powerup test
            // applies only to what is recorded afterwards.
            PlayerPrefs.SetLong(HashIDs.Pickup2PowerupsInOneRun, 0);
        }

        /// <summary>
        /// Builds the save blob and uploads it to slot 0. The field order is a contract with
        /// OnStateLoaded and ResolveDataConflict: a timestamp, six longs, the selected character,
        /// the unlock flags, four values for each upgrade, and three flags.
        /// </summary>
        public void SaveState()
        {
            Debug.Log("--- Serialize ---");

            UnitySerializer data = new UnitySerializer();

            // The timestamp comes first. Readers consume it just to advance the stream.
            data.Serialize(ConvertToTimestamp(System.DateTime.Now));

            data.Serialize(PlayerPrefs.GetLong(HashIDs.PlayerScoreValue, 0));
            data.Serialize(PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount, 0));
            data.Serialize(PlayerPrefs.GetLong(HashIDs.TotalDistance, 0));
            data.Serialize(PlayerPrefs.GetLong(HashIDs.PlayerExperience, 0));
            data.Serialize(PlayerPrefs.GetLong(HashIDs.LongestRun, 0));
            data.Serialize(PlayerPrefs.GetLong(HashIDs.MaxCollectedCells, 0));

            // Read back with DeserializeInt, so it must stay an int.
            data.Serialize(PlayerPrefs.GetInt(HashIDs.CurrentSelectedCharacter, 0));

            // Writes one unlock flag per character except index 0. The number written depends on
            // the current characters array length, and readers assume the same length; a different
            // count shifts every later field.
            for (int i = 0; i < ThirdPersonUserControl.Instance.characters.Length; i++)
            {
                if (i > 0)
                {
                    data.Serialize(PlayerPrefs.GetBool("PlayerUnlockedCharacter" + i, false));
                }
            }

            string[] upgrades = {
                "Shield",
                "Magnet",
                "Health",
                "SlowMO",
                "Fighter",
                "SkyBridge",
                "Invincible"
            };

            // Writes four values per upgrade in array order. Health differs only in its defaults:
            // a cost of "500" and a duration of 2.0, against "200" and 10.0 for the rest. Cost is
            // stored as a string so it can hold "Full".
            for (int i = 0; i < upgrades.Length; i++)
            {
                if (upgrades[i] != "Health")
                {
                    data.Serialize(PlayerPrefs.GetString(upgrades[i] + "Cost", "200"));
                    data.Serialize(PlayerPrefs.GetFloat(upgrades[i] + "Level", 1.0f));
                    data.Serialize(PlayerPrefs.GetInt(upgrades[i] + "CostMultiplier", 2));
                    data.Serialize(PlayerPrefs.GetFloat(upgrades[i] + "Duration", 10.0f));
                }
                else
                {
                    data.Serialize(PlayerPrefs.GetString(upgrades[i] + "Cost", "500"));
                    data.Serialize(PlayerPrefs.GetFloat(upgrades[i] + "Level", 1.0f));
                    data.Serialize(PlayerPrefs.GetInt(upgrades[i] + "CostMultiplier", 2));
                    data.Serialize(PlayerPrefs.GetFloat(upgrades[i] + "Duration", 2.0f));
                }
            }

            // Purchases owned in the store inventory are copied into PlayerPrefs before being
            // written. This only ever sets the flags true; nothing here clears them.
            if (StoreInventory.GetItemBalance("remove_ads") > 0)
            {
                PlayerPrefs.SetBool(HashIDs.RemoveAds, true);
            }
            if (StoreInventory.GetItemBalance("double_your_cells") > 0)
            {
                PlayerPrefs.SetBool(HashIDs.DoubleYourCells, true);
            }

            data.Serialize(PlayerPrefs.GetBool(HashIDs.RemoveAds, false));
            data.Serialize(PlayerPrefs.GetBool(HashIDs.DoubleYourCells, false));

            // The sign-in flag is saved too. OnStateLoaded uses it when deciding on the 300-cell
            // bonus.
            data.Serialize(PlayerPrefs.GetBool(HashIDs.LoggedInToGoogle, false));

            mySaveState = data.ByteArray;

            menuManager.AddPopupMessage("Saving... ",3.0f);


            // All saving and loading uses slot 0. UpdateState reports back to this object through
            // OnStateSaved, or through OnStateConflict if the cloud copy differs.
            int slot = 0;

            ((PlayGamesPlatform)Social.Active).UpdateState(slot, mySaveState, this);
        }

        /// <summary>
        /// Only a successful save clears the request flag. On failure the flag stays set and
        /// FixedUpdate calls SaveState again on the next fixed step.
        /// </summary>
        public void OnStateSaved(bool success, int slot)
        {
            menuManager.AddPopupMessage("" + (success ? "Data saved!" : "Failed to save"),3.0f);

            if(success)
                InGameMenu.Instance.saveWhenReady = false;
        }

        /// <summary>
        /// Requests slot 0; the result arrives in OnStateLoaded, and a version clash goes to
        /// OnStateConflict.
        /// </summary>
        public void LoadState()
        {
            int slot = 0;

            ((PlayGamesPlatform)Social.Active).LoadState(slot, this);
        }

        /// <summary>
        /// On success, the cloud values overwrite the local PlayerPrefs field by field, with no
        /// merge; merging only happens in ResolveDataConflict. Each read must match the type and
        /// position written by SaveState, or every later field is misread.
        /// </summary>
        public void OnStateLoaded(bool success, int slot, byte[] data)
        {
            if (success)
            {
                // Set before parsing. This is the flag FixedUpdate needs before it will upload.
                PlayerPrefs.SetBool(HashIDs.CloudDataLoadedOnce, true);

                Debug.Log("--- Deserialize ---");

                UnitySerializer stream = new UnitySerializer(data);

                // The timestamp is read only to move the stream past it.
                double timestamp = stream.DeserializeDouble();

                long score = stream.DeserializeLong();
                PlayerPrefs.SetLong(HashIDs.PlayerScoreValue, score);
                Score.UpdateScore();

                // Scores of 10,000,000 or more are written locally but not posted to the
                // leaderboard.
                if (PlayerPrefs.GetLong(HashIDs.PlayerScoreValue, 0) < 10000000)
                {
                    ReportScore(PlayerPrefs.GetLong(HashIDs.PlayerScoreValue, 0));
                }

                long cells = stream.DeserializeLong();
                PlayerPrefs.SetLong(HashIDs.PlayerCellsAmount, cells);
                // Each Score.Update* call follows the matching PlayerPrefs write and refreshes the
                // values Score keeps.
                Score.UpdateCells();

                long distance = stream.DeserializeLong();
                PlayerPrefs.SetLong(HashIDs.TotalDistance, distance);
                Score.UpdateDistance();

                long xp = stream.DeserializeLong();
                PlayerPrefs.SetLong(HashIDs.PlayerExperience, xp);
                Score.UpdateXP();

                long longestRun = stream.DeserializeLong();
                PlayerPrefs.SetLong(HashIDs.LongestRun, longestRun);

                long maxCellsPerRun = stream.DeserializeLong();
                PlayerPrefs.SetLong(HashIDs.MaxCollectedCells, maxCellsPerRun);

                int currentSelectedCharacter = stream.DeserializeInt();
                PlayerPrefs.SetInt(HashIDs.CurrentSelectedCharacter, currentSelectedCharacter);

                // Reads one flag per character from index 1 onward, mirroring SaveState.
                for (int i = 0; i < ThirdPersonUserControl.Instance.characters.Length; i++)
                {
                    if(i > 0)
                    {
                        bool unlockedCharacter = stream.DeserializeBool();
                        PlayerPrefs.SetBool("PlayerUnlockedCharacter" + i, unlockedCharacter);
                    }
                }

                string[] upgrades = {
                    "Shield",
                    "Magnet",
                    "Health",
                    "SlowMO",
                    "Fighter",
                    "SkyBridge",
                    "Invincible"
                };

                // Reads four values per upgrade with no Health branch, because defaults only
                // matter when writing.
                for (int i = 0; i < upgrades.Length; i++)
                {
                    string cost = stream.DeserializeString();
                    PlayerPrefs.SetString(upgrades[i] + "Cost", cost);

                    float level = stream.DeserializeFloat();
                    PlayerPrefs.SetFloat(upgrades[i] + "Level", level);

                    int costMulti = stream.DeserializeInt();
                    PlayerPrefs.SetInt(upgrades[i] + "CostMultiplier", costMulti);

                    float duration = stream.DeserializeFloat();
                    PlayerPrefs.SetFloat(upgrades[i] + "Duration", duration);
                }

                if (StoreInventory.GetItemBalance("remove_ads") > 0)
                {
                    PlayerPrefs.SetBool(HashIDs.RemoveAds, true);
                }
                if (StoreInventory.GetItemBalance("double_your_cells") > 0)
                {
                    PlayerPrefs.SetBool(HashIDs.DoubleYourCells, true);
                }

                // Purchase flags in the save are not authoritative; entitlements come from the store inventory.
                stream.DeserializeBool();

                // The DoubleYourCells flag from the save is discarded for the same reason as the
                // one above.
                stream.DeserializeBool();

                // The saved sign-in flag replaces the local one before the bonus check below.
                bool logged = stream.DeserializeBool();
                PlayerPrefs.SetBool(HashIDs.LoggedInToGoogle, logged);

                menuManager.AddPopupMessage("Data Sync Successful.", 5.0f);

                // Grants 300 cells when the restored flag is false, or when the signed-in
                // account's id has no PlayerPrefs entry. A player whose save says signed-in, on a
                // device that has already stored their id, gets nothing.
                if (!PlayerPrefs.GetBool(HashIDs.LoggedInToGoogle, false) || (Social.localUser.authenticated && !PlayerPrefs.HasKey(Social.localUser.id)))
                {
                    Score.AddCells(300);
                    menuManager.AddPopupMessage("Congratulations! \n You just received 300 Cells!", 4.0f);
                    PlayerPrefs.SetBool(HashIDs.LoggedInToGoogle, true);
                    // Stores the account id as a key (with the user name as its value) so the
                    // second condition above fails for this account from then on.
                    PlayerPrefs.SetString(Social.localUser.id, Social.localUser.userName);
                }

            }
            else
            {
                // A failed load leaves CloudDataLoadedOnce unchanged, so pending uploads stay
                // blocked until a load succeeds.
                menuManager.AddPopupMessage("Failed to load state.", 4.0f);
            }

        }

        /// <summary>
        /// The plugin calls this when the local and cloud copies of a slot differ. The merged bytes
        /// returned here become the resolved state. A popup appears only when a merge was produced.
        /// </summary>
        public byte[] OnStateConflict(int slot, byte[] local, byte[] server)
        {
            var resolved = ResolveDataConflict(local, server);

            if (resolved != null)
            {
                menuManager.AddPopupMessage("Resolving Data Conflict", 4.0f);

            }

            return resolved;
        }

        /// <summary>
        /// Reads the local and server blobs in lockstep using SaveState's field order and writes a
        /// merged blob in the same order. Each merged value is also written straight into
        /// PlayerPrefs. Counters and progress take the larger side, unlock flags are ORed, and the
        /// selected character comes from the server.
        /// </summary>
        private byte[] ResolveDataConflict(byte[] local, byte[] server)
        {
            UnitySerializer stream = new UnitySerializer();

            UnitySerializer l = new UnitySerializer(local);
            UnitySerializer s = new UnitySerializer(server);

            Debug.Log("--- Deserialize local state ---");

            double lTimestamp = l.DeserializeDouble();
            double sTimestamp = s.DeserializeDouble();

            // Keeps the local timestamp; the server's is read only to advance its stream.
            stream.Serialize(lTimestamp);

            long lScore = l.DeserializeLong();
            long sScore = s.DeserializeLong();

            // The larger score wins. Local 1200 against server 900 gives 1200, in both the merged
            // blob and PlayerPrefs.
            stream.Serialize(Math.Max(lScore, sScore));

            PlayerPrefs.SetLong(HashIDs.PlayerScoreValue, Math.Max(lScore, sScore));

            if (PlayerPrefs.GetLong(HashIDs.PlayerScoreValue, 0) < 10000000)
            {
                ReportScore(PlayerPrefs.GetLong(HashIDs.PlayerScoreValue, 0));
            }

            long lCells = l.DeserializeLong();
            long sCells = s.DeserializeLong();

            stream.Serialize(Math.Max(lCells, sCells));

            PlayerPrefs.SetLong(HashIDs.PlayerCellsAmount, Math.Max(lCells, sCells));

            long lDistance = l.DeserializeLong();
            long sDistance = s.DeserializeLong();

            stream.Serialize(Math.Max(lDistance, sDistance));
            PlayerPrefs.SetLong(HashIDs.TotalDistance, Math.Max(lDistance, sDistance));

            long lXP = l.DeserializeLong();
            long sXP = s.DeserializeLong();

            stream.Serialize(Math.Max(lXP, sXP));
            PlayerPrefs.SetLong(HashIDs.PlayerExperience, Math.Max(lXP, sXP));

            long lLongestRun = l.DeserializeLong();
            long sLongestRun = s.DeserializeLong();

            stream.Serialize(Math.Max(lLongestRun, sLongestRun));
            PlayerPrefs.SetLong(HashIDs.LongestRun, Math.Max(lLongestRun, sLongestRun));

            long lMaxCellsPerRun = l.DeserializeLong();
            long sMaxCellsPerRun = s.DeserializeLong();

            stream.Serialize(Math.Max(lMaxCellsPerRun, sMaxCellsPerRun));
            PlayerPrefs.SetLong(HashIDs.MaxCollectedCells, Math.Max(lMaxCellsPerRun, sMaxCellsPerRun));

            int lCurrentSelectedCharacter = l.DeserializeInt();
            int sCurrentSelectedCharacter = s.DeserializeInt();

            // The selection is not compared: the server's choice replaces the local one.
            stream.Serialize(sCurrentSelectedCharacter);
            PlayerPrefs.SetInt(HashIDs.CurrentSelectedCharacter, sCurrentSelectedCharacter);

            for (int i = 0; i < ThirdPersonUserControl.Instance.characters.Length; i++)
            {
                if(i > 0)
                {
                    bool lUnlockedCharacter = l.DeserializeBool();
                    bool sUnlockedCharacter = s.DeserializeBool();

                    // A character unlocked on either side stays unlocked.
                    stream.Serialize(lUnlockedCharacter || sUnlockedCharacter);
                    PlayerPrefs.SetBool("PlayerUnlockedCharacter" + i, (lUnlockedCharacter || sUnlockedCharacter));
                }
            }

            string[] upgrades = {
                "Shield",
                "Magnet",
                "Health",
                "SlowMO",
                "Fighter",
                "SkyBridge",
                "Invincible"
            };

            for (int i = 0; i < upgrades.Length; i++)
            {
                string lCost = l.DeserializeString();
                string sCost = s.DeserializeString();

                // Costs are stored as strings, so they are parsed to compare; a fully upgraded
                // item ("Full") on either side stays full.
                string cost = lCost == "Full" || sCost == "Full" ? "Full" : Mathf.Max(int.Parse(lCost), int.Parse(sCost)).ToString();

                // "400" against "800" gives "800"; "Full" against "800" gives "Full". Any other
                // non-numeric cost would make int.Parse throw.
                stream.Serialize(cost);
                PlayerPrefs.SetString(upgrades[i] + "Cost", cost);


                float lLevel = l.DeserializeFloat();
                float sLevel = s.DeserializeFloat();

                // Level, cost multiplier and duration each take the larger side independently, so
                // the merged upgrade can combine values from both copies.
                float level = Mathf.Max(lLevel, sLevel);

                stream.Serialize(level);
                PlayerPrefs.SetFloat(upgrades[i] + "Level", level);


                int lCostMulti = l.DeserializeInt();
                int sCostMulti = s.DeserializeInt();

                int costMulti = Mathf.Max(lCostMulti, sCostMulti);

                stream.Serialize(costMulti);
                PlayerPrefs.SetInt(upgrades[i] + "CostMultiplier", costMulti);


                float lDuration = l.DeserializeFloat();
                float sDuration = s.DeserializeFloat();

                float duration = Mathf.Max(lDuration, sDuration);

                stream.Serialize(duration);
                PlayerPrefs.SetFloat(upgrades[i] + "Duration", duration);
            }

            // Both saved purchase flags are skipped. The merged blob instead carries the local
            // PlayerPrefs flags after they are refreshed from the store inventory.
            if (StoreInventory.GetItemBalance("remove_ads") > 0)
            {
                PlayerPrefs.SetBool(HashIDs.RemoveAds, true);
            }
            if (StoreInventory.GetItemBalance("double_your_cells") > 0)
            {
                PlayerPrefs.SetBool(HashIDs.DoubleYourCells, true);
            }

            l.DeserializeBool();
            s.DeserializeBool();

            stream.Serialize(PlayerPrefs.GetBool(HashIDs.RemoveAds, false));


            l.DeserializeBool();
            s.DeserializeBool();

            stream.Serialize(PlayerPrefs.GetBool(HashIDs.DoubleYourCells, false));


            bool lLogged = l.DeserializeBool();
            bool sLogged = s.DeserializeBool();

            // Signed in on either side counts as signed in.
            bool mergedLogged = lLogged || sLogged;
            stream.Serialize(mergedLogged);

            PlayerPrefs.SetBool(HashIDs.LoggedInToGoogle, mergedLogged);


            // Returns the merged bytes to OnStateConflict.
            return stream.ByteArray;
        }

        /// <summary>
        /// Writes a debug dump of the saved PlayerPrefs values into debugText, using the same
        /// defaults as SaveState. Per-character and per-upgrade values are joined with "; " in
        /// array order, and the dump ends with the store inventory balances for comparison.
        /// </summary>
        public void ShowStats()
        {
            debugText.text = "PlayerScoreValue: " + PlayerPrefs.GetLong(HashIDs.PlayerScoreValue, 0) +
                      "\nPlayerCellsAmount: " + PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount, 0) +
                      "\nTotalDistance: " + PlayerPrefs.GetLong(HashIDs.TotalDistance, 0) +
                      "\nPlayerExperience: " + PlayerPrefs.GetLong(HashIDs.PlayerExperience, 0) +
                      "\nLongestRun: " + PlayerPrefs.GetLong(HashIDs.LongestRun, 0) +
                      "\nMaxCollectedCells: " + PlayerPrefs.GetLong(HashIDs.MaxCollectedCells, 0) +
                      "\nCurrentSelectedCharacter: " + PlayerPrefs.GetInt(HashIDs.CurrentSelectedCharacter, 0) + "\n";

            string unlockedCharacter = string.Empty;

            for (int i = 0; i < ThirdPersonUserControl.Instance.characters.Length; i++)
            {
                if(i > 0)
                {
                    unlockedCharacter += "; " + PlayerPrefs.GetBool("PlayerUnlockedCharacter" + i, false);
                }
            }

            debugText.text += "\nPlayerUnlockedCharacter: " + unlockedCharacter;

            string[] upgrades = {
                "Shield",
                "Magnet",
                "Health",
                "SlowMO",
                "Fighter",
                "SkyBridge",
                "Invincible"
            };

            string upgradeCost = string.Empty;
            string upgradeLevel = string.Empty;
            string upgradeCostMulti = string.Empty;
            string upgradeDuration = string.Empty;

            for (int i = 0; i < upgrades.Length; i++)
            {
                // Health is read with its own defaults, "500" and 2.0, as in SaveState.
                if (upgrades[i] != "Health")
                {
                    upgradeCost += "; " + PlayerPrefs.GetString(upgrades[i] + "Cost", "200");
                    upgradeLevel += "; " + PlayerPrefs.GetFloat(upgrades[i] + "Level", 1.0f);
                    upgradeCostMulti += "; " + PlayerPrefs.GetInt(upgrades[i] + "CostMultiplier", 2);
                    upgradeDuration += "; " + PlayerPrefs.GetFloat(upgrades[i] + "Duration", 10.0f);
                }
                else
                {
                    upgradeCost += "; " + PlayerPrefs.GetString(upgrades[i] + "Cost", "500");
                    upgradeLevel += "; " + PlayerPrefs.GetFloat(upgrades[i] + "Level", 1.0f);
                    upgradeCostMulti += "; " + PlayerPrefs.GetInt(upgrades[i] + "CostMultiplier", 2);
                    upgradeDuration += "; " + PlayerPrefs.GetFloat(upgrades[i] + "Duration", 2.0f);
                }
            }

            debugText.text += "\nUpgrades: " + upgradeCost + 
                "\n " + upgradeLevel +
                "\n " + upgradeCostMulti +
                "\n " + upgradeDuration;

            debugText.text += "\nRemoveAds: " + PlayerPrefs.GetBool(HashIDs.RemoveAds, false);
            debugText.text += "\nDoubleYourCells: " + PlayerPrefs.GetBool(HashIDs.DoubleYourCells, false);
            debugText.text += "\nLoggedInToGoogle: " + PlayerPrefs.GetBool(HashIDs.LoggedInToGoogle, false);

            // Shows the store inventory balances next to the cached flags, so any mismatch between
            // them is visible.
            debugText.text += "\nNon Consumables: remove_ads: " + StoreInventory.GetItemBalance("remove_ads") + " Double Cells: " + StoreInventory.GetItemBalance("double_your_cells");
        }

        /// <summary>
        /// Uploads only when signed in, when an upload has been requested, and after the cloud copy
        /// has loaded at least once. Since the upload is asynchronous and this runs every fixed
        /// step, SaveState is called again on each step until OnStateSaved reports success and
        /// clears the request.
        /// </summary>
        void FixedUpdate()
        {
            if(Social.localUser.authenticated && InGameMenu.Instance.saveWhenReady && PlayerPrefs.GetBool(HashIDs.CloudDataLoadedOnce, false))
                SaveState();
        }
    }



}
