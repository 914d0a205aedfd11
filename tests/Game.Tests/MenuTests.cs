using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

namespace Game.Tests
{
    public class MenuTests : GameTest
    {
        const string Cells = "send MenuManager IncreaseCells CellsInput";
        const string Distance = "send MenuManager IncreaseDistance DistanceInput";
        const string Exit = "send MenuManager ExitGame";
        const string Popup = "PopupMessageText";
        static readonly string[] RunWorld = { "send LoadWorld LoadWorldId 5", "wait 4", "key Escape", "send InGameMenu MainMenu", "wait 1" };

        void Times(int n, string command)
        {
            for (int i = 0; i < n; i++)
            {
                Run(command);
            }
        }

        // Job 2: the first start sets up progress and the labels; a second start reads cells and audio back.
        [Fact]
        public void MenuStartSetsUpProgressAndReadsItBack()
        {
            Start("wait 1");
            Assert.Contains("Resetting", Output);
            Assert.Equal("0", Shown("CellsText"));
            Assert.Equal("1", Shown("XpText"));
            Assert.Equal("200", Prefs.GetString("ShieldCost"));
            Assert.Equal(2, Prefs.GetLong(HashIDs.NumberOfActivatedAds));
            Run(Cells, "set AudioToggle off", Exit);
            Start("wait 1");
            Assert.Equal("1000", Shown("CellsText"));
            Assert.Equal("off", Shown("AudioToggle"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(3, Prefs.GetLong(HashIDs.NumberOfActivatedAds));
        }

        // Job 3: next and previous wrap; a bought character can be selected.
        [Fact]
        public void CharactersWrapAndABoughtOneCanBeSelected()
        {
            Start("wait 1", "send MenuManager PreviousCharacter");
            Assert.Equal("Cyber Ninja", Shown("CharacterName"));
            Run("send MenuManager NextCharacter", "send MenuManager NextCharacter");
            Assert.Equal("Star Trooper", Shown("CharacterName"));
            Assert.Equal("2000", Shown("CharacterCost"));
            Assert.Null(Shown("SelectButton"));
            Run(Cells, Cells, Cells, "send MenuManager BuyCharacter");
            Assert.Equal("1000", Shown("CellsText"));
            Assert.Null(Shown("CharacterCost"));
            Assert.Equal("Select", Shown("SelectButton"));
            Assert.Null(Shown("CharacterActive"));
            Run("send MenuManager SelectCharacter");
            Assert.Null(Shown("SelectButton"));
            Assert.NotNull(Shown("CharacterActive"));
            Assert.Equal(1, Prefs.GetInt(HashIDs.CurrentSelectedCharacter));
        }

        // Job 4: an upgrade raises level, seconds and cost; the store panel reloads them on a second start.
        [Fact]
        public void UpgradeRaisesLevelSecondsAndCostAndIsReadBack()
        {
            Start("wait 1", Cells, "send ShieldItem BuyItemUsingCells");
            Assert.Equal("800", Shown("CellsText"));
            Run(Exit);
            Start("wait 1");
            Assert.Equal("2", Shown("ShieldLevel"));
            Assert.Equal("12", Shown("ShieldSeconds"));
            Assert.Equal("400", Shown("ShieldCost"));
        }

        // Job 5: the audio toggle off saves the setting and silences the sounds of a world and the fighter stage.
        [Fact]
        public void AudioOffSilencesTheGame()
        {
            Start("wait 1", "set AudioToggle off", "send LoadWorld LoadWorldId 5", "wait 3", "touch Coin");
            Assert.False(Prefs.GetBool(HashIDs.AudioON, true));
            Run("touch Spaceship", "wait 3", "drag 10 0");
            Assert.Equal("Space_Fighter", Application.loadedLevelName);
            Assert.DoesNotContain("[sound]", Output);
        }

        // Job 6: the progress tools add cells and distance, tell the distance, reset the score and overwrite progress.
        [Fact]
        public void ProgressToolsAddTellResetAndOverwrite()
        {
            Start("wait 1", Cells, Distance, "send MenuManager XPHelp");
            Assert.Equal("1000", Shown("CellsText"));
            Assert.Equal("Total Distance: 1000 m", Shown(Popup));
            Run(RunWorld);
            long best = Prefs.GetLong(HashIDs.ScoreInOneRun);
            Assert.True(best > 0);
            Run("send MenuManager OverWriteProgress");
            Assert.Equal("0", Shown("CellsText"));
            Assert.Equal("0", Shown("ScoreText"));
            Assert.Equal(0, Prefs.GetLong(HashIDs.TotalDistance));
            Assert.Equal(1, Prefs.GetInt(HashIDs.UnlockedWorlds));
            Run("send MenuManager ResetScoreValue");
            Assert.Equal(best, Prefs.GetLong(HashIDs.PlayerScoreValue));
        }

        // Job 7: Escape opens and closes the exit panel; ExitGame saves and quits.
        [Fact]
        public void EscapeTogglesTheExitPanelAndExitGameSavesAndQuits()
        {
            Start("wait 1", "key Escape");
            Assert.Equal("Exit the game?", Shown("ExitQuestion"));
            Run("key Escape");
            Assert.Null(Shown("ExitQuestion"));
            Run(Cells, Exit);
            Assert.True(Host.QuitRequested);
            Start("wait 1");
            Assert.Equal("1000", Shown("CellsText"));
        }

        // Job 8: a locked world gives a popup; world 5 loads through the loading screen.
        [Fact]
        public void LockedWorldGivesAPopupAndTheFirstLoadsThroughLoading()
        {
            Start("wait 1", "send LoadWorld LoadWorldId 6", "wait 1");
            Assert.Equal("You need to reach level 5 to unlock that world.", Shown(Popup));
            Assert.Equal("Menu", Application.loadedLevelName);
            Run("send LoadWorld LoadWorldId 5", "wait 1");
            Assert.Equal("Loading", Application.loadedLevelName);
            Run("wait 2");
            Assert.Equal("World1", Application.loadedLevelName);
        }

        // Job 9: the loading screen runs time again, closes the panels and loads the level after 2 s.
        [Fact]
        public void LoadingScreenRestartsTimeClosesPanelsAndLoadsAfterTwoSeconds()
        {
            Start("wait 1", "send LoadWorld LoadWorldId 5", "wait 3", "key Escape");
            Assert.Equal("Paused", Shown("PauseTitle"));
            Run("send InGameMenu Reload", "wait 1.9");
            Assert.Equal("Loading", Application.loadedLevelName);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Shown("PauseTitle"));
            Run("wait 0.2");
            Assert.Equal("World1", Application.loadedLevelName);
            Assert.Equal(5, Prefs.GetInt(HashIDs.PreviousLevelName));
        }

        // Job 20: a run's distance adds to the total and raises the XP level.
        [Fact]
        public void ARunsDistanceRaisesTheXpLevel()
        {
            Start("wait 1", "set DistanceInput 1999", Distance);
            Assert.Equal("1", Shown("XpText"));
            Run(RunWorld);
            Assert.True(Prefs.GetLong(HashIDs.TotalDistance) >= 2000);
            Assert.Equal("2", Shown("XpText"));
        }

        // Score: a level needs 2000 m per current level, one level a call; XP 5, 10, 15 unlock worlds 2, 3, 4.
        [Fact]
        public void XpLevelsAndWorldUnlocksFromDistance()
        {
            Start("wait 1", "set DistanceInput 1999", Distance);
            Assert.Equal("1", Shown("XpText"));
            Run("set DistanceInput 1", Distance);
            Assert.Equal("2", Shown("XpText"));
            Run("set DistanceInput 1999", Distance);
            Assert.Equal("2", Shown("XpText"));
            Run("set DistanceInput 100000", Distance, Distance);
            Assert.Equal("4", Shown("XpText"));
            Assert.Equal(0, Prefs.GetInt(HashIDs.UnlockedWorlds, 0));
            foreach (var (xp, worlds) in new[] { (5, 2), (10, 3), (15, 4) })
            {
                Times(xp - (int)Score.GetXP() - 1, Distance);
                Assert.True(Prefs.GetInt(HashIDs.UnlockedWorlds, 0) < worlds);
                Run(Distance);
                Assert.Equal(worlds, Prefs.GetInt(HashIDs.UnlockedWorlds));
            }
        }

        // ShoppingItem: costs double up to "Full" at level 7, after which buying does nothing; Health gains 1 s; an exact
        // balance buys; short cells give a popup.
        [Fact]
        public void UpgradeCostsUpToFullAndRefusalWhenCellsAreShort()
        {
            Start("wait 1");
            Times(13, Cells);
            foreach (var cost in new[] { "400", "800", "1600", "3200", "6400", "Full" })
            {
                Run("send ShieldItem BuyItemUsingCells");
                Assert.Equal(cost, Shown("ShieldCost"));
            }
            Run("send ShieldItem BuyItemUsingCells");
            Assert.DoesNotContain("FormatException", Output);
            Assert.Equal("7", Shown("ShieldLevel"));
            Assert.Equal("22", Shown("ShieldSeconds"));
            Assert.Equal("400", Shown("CellsText"));
            Run("send HealthItem BuyItemUsingCells");
            Assert.Equal("You don't have enough Cells!", Shown(Popup));
            Assert.Equal("1", Shown("HealthLevel"));
            Assert.Equal("400", Shown("CellsText"));
            Run("send MagnetItem BuyItemUsingCells", "send SlowMOItem BuyItemUsingCells");
            Assert.Equal("2", Shown("SlowMOLevel"));
            Assert.Equal("0", Shown("CellsText"));
            Run(Cells, "send HealthItem BuyItemUsingCells");
            Assert.Equal("3", Shown("HealthSeconds"));
            Assert.Equal("1000", Shown("HealthCost"));
        }

        // LoadWorld: worlds 6, 7, 8 need XP 5, 10, 15 (a popup below); each lock image goes at its level.
        [Fact]
        public void WorldsOpenAtTheirXpAndTheLocksGo()
        {
            foreach (var (id, xp) in new[] { (6, 5), (7, 10), (8, 15) })
            {
                string lockImage = "World" + (id - 4) + "Lock";
                Start("wait 1", "set DistanceInput 100000");
                Times(xp - 2, Distance);
                Run("send LoadWorld LoadWorldId " + id, "wait 0.1");
                Assert.Equal("You need to reach level " + xp + " to unlock that world.", Shown(Popup));
                Assert.NotNull(Shown(lockImage));
                Run(Distance, "wait 0.1");
                Assert.Null(Shown(lockImage));
                Run("send LoadWorld LoadWorldId " + id, "wait 3");
                Assert.Equal("World" + (id - 4), Application.loadedLevelName);
            }
        }

        // MenuManager.BuyCharacter: a balance not above the cost gives a popup and buys nothing.
        [Fact]
        public void BuyingACharacterWithTooFewCellsGivesAPopup()
        {
            Start("wait 1", "send MenuManager NextCharacter", Cells, Cells, "send MenuManager BuyCharacter");
            Assert.Equal("You don't have enough Cells! Checkout the store.", Shown(Popup));
            Assert.Equal("2000", Shown("CellsText"));
            Assert.Equal("2000", Shown("CharacterCost"));
            Assert.False(Prefs.GetBool("PlayerUnlockedCharacter1", false));
            Run("wait 5.1");
            Assert.Null(Shown(Popup));
        }
    }
}
