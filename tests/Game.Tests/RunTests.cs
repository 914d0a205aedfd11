using System.Linq;
using UnityEngine;
using Xunit;
using P = PreviewLabs.PlayerPrefs;

namespace Game.Tests
{
    public class RunTests : GameTest
    {
        const string Hit = "touch LaserGate", Death = "wait 0.5";

        // the menu, then store items if given, then world 1
        void World(string item = null, int n = 1)
        {
            Start("wait 1");
            if (item != null)
            {
                Soomla.Store.StoreInventory.GiveItem(item, n);
            }
            Run("send LoadWorld LoadWorldId 5", "wait 3");
        }

        void Die()
        {
            Run(Hit, Hit, Death);
        }

        static Transform Player => ThirdPersonUserControl.Instance.transform;

        static long Pref(string key) => P.GetLong(key);

        // Job 10: distance counts; lanes by arrow keys and swipes; jump; slide; a turn trigger; the HUD score
        [Fact]
        public void PlayerRunsChangesLanesJumpsSlidesAndTurns()
        {
            World();
            int d = int.Parse(Shown("DistanceIndicator"));
            Run("key LeftArrow", "wait 1");
            Assert.Equal(-2, Player.position.x, 0);
            Assert.True(int.Parse(Shown("DistanceIndicator")) >= d + 7);
            Run("swipe Right", "swipe Right", "wait 1");
            Assert.Equal(2, Player.position.x, 0);
            Run("key UpArrow", "wait 0.2");
            Assert.True(Player.position.y > 0.5f);
            Run("wait 1.5", "key DownArrow", "wait 0.2");
            Assert.Equal(1, Player.GetComponent<CapsuleCollider>().height);
            Run("touch Turn_Right_Trigger", "wait 1");
            Assert.True(Player.forward.x > 0.99f);
            // paused, so the score reads the distance shown: (10 + XP 1) * 5 * 1 cell + distance
            Run("touch Coin", "key Escape", "wait 0.1");
            Assert.Equal(55 + int.Parse(Shown("DistanceIndicator")), int.Parse(Shown("InGameScore")));
        }

        static string Row(GameObject o) => o.transform.parent ? o.transform.parent.parent.name : null;

        // Job 11: rows of enemies (and coins or a power-up) alternate with obstacles; jump rows get a coin arc
        [Fact]
        public void RowsAlternateEnemiesAndObstacles()
        {
            World();
            var all = Find<ObjectGenerator>().generatedObjects;
            Assert.Equal(3, all.Count(o => o.tag == "Enemy" && Row(o) == "SpawnPoint0"));
            Assert.Equal(new[] { 65f, 140f, 190f, 265f }, all.Where(o => Row(o) == null).Select(o => o.transform.position.z));
            Assert.Equal(7, all.Count(o => o.name == "Coin" && o.transform.parent.name == "Lane2" && Row(o) == "SpawnPointJumpM"));
            Assert.Single(all, o => o.tag.EndsWith("Collection") && o.activeInHierarchy);
        }

        // ObjectGenerator: no two objects share a lane of a row, nor an obstacle's row
        [Fact]
        public void NoTwoObjectsShareALane()
        {
            World();
            var all = Find<ObjectGenerator>().generatedObjects;
            foreach (var lane in all.Where(o => Row(o) != null).GroupBy(o => o.transform.parent))
            {
                Assert.True(lane.Count() == 1 || lane.Count() == 7 && lane.All(o => o.name == "Coin"), Row(lane.First()));
            }
            foreach (var obstacle in all.Where(o => Row(o) == null))
            {
                Assert.DoesNotContain(all, o => Row(o) != null && o.transform.parent.parent.position.z == obstacle.transform.position.z);
            }
        }

        // Job 12: a coin adds a cell to the run and is gone
        [Fact]
        public void CoinAddsACellToTheRun()
        {
            World();
            int coins = Object.FindObjectsOfType<BonusRemoveByContact>().Length;
            Run("touch Coin");
            Assert.Equal("1", Shown("InGameCells"));
            Assert.Contains("[sound] cell_collected", Output);
            Assert.Equal(coins - 1, Object.FindObjectsOfType<BonusRemoveByContact>().Length);
        }

        // Job 12: with double_your_cells bought in the store every coin counts twice
        [Fact]
        public void DoubleYourCellsDoublesEachCoin()
        {
            World("double_your_cells");
            Run("touch Coin", "touch Coin");
            Assert.Equal("4", Shown("InGameCells"));
        }

        // Job 13: a robot walks once the player is in its radar; its body hurts, counts, explodes and despawns
        [Fact]
        public void RobotWalksAtThePlayerAndHurts()
        {
            World();
            var robot = Find<ObjectGenerator>().generatedObjects.First(o => o.name == "Robot").transform;
            float z = robot.position.z;
            // the player stays in the radar: `touch` would leave it before the next physics step
            robot.GetChild(0).SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
            Run("wait 1", "touch RobotBody");
            Assert.True(z - robot.position.z > 3);
            Assert.Equal("50%", Shown("HealthBarText"));
            Assert.Contains("[sound] player_hit_enemy", Output);
            Assert.Equal(1, Pref(HashIDs.NumberOfKilledRobots));
            Assert.False(robot.gameObject.activeSelf);
            Assert.NotNull(GameObject.Find("Explosion"));
            Run("wait 3");
            Assert.Null(GameObject.Find("Explosion"));
        }

        // Job 14: shield (timer, no harm), heart, magnet, missile (3x time, slow motion leaves it), spacecraft, sky bridge
        [Fact]
        public void PowerUpsTakeEffectWithTimers()
        {
            World();
            Run("touch ShieldPowerUp", "wait 5", Hit);
            Assert.Equal("100%", Shown("HealthBarText"));
            Assert.Equal(0.5, double.Parse(Shown("ShieldDisplay")), 1);
            Run("wait 5.1", Hit, "touch HeartPowerUp", "touch MagnetPowerUp");
            Assert.Null(Shown("ShieldDisplay"));
            Assert.Equal("100%", Shown("HealthBarText"));
            Assert.NotNull(Shown("MagnetDisplay"));
            Run("touch MissilePowerUp", "touch SlowMoPowerUp", "wait 1", Hit);
            Assert.Equal(3, Time.timeScale);
            Assert.Equal("100%", Shown("HealthBarText"));
            Assert.NotNull(Shown("InvincibleDisplay"));
            Run("touch SpaceCraftPowerUp");
            Assert.True(ThirdPersonUserControl.Instance.StarTrooperCamera.gameObject.activeInHierarchy);
            Run("touch SkyBridgePowerUp", "wait 3");
            Assert.Equal("SkyBridgeBonus", Application.loadedLevelName);
        }

        // Job 15: the revive offer banks the cells not yet banked and counts down; cells pay; an ad revives free
        // and leaves the price; skipping shows the run's figures
        [Fact]
        public void DeathOffersARevive()
        {
            World("currency_cells", 400);
            Run("touch Coin");
            Die();
            Assert.Contains("[sound] PlayerDeath", Output);
            Assert.Equal("300", Shown("ReviveFor"));
            Assert.Equal("401", Shown("YouHave"));
            Assert.True(float.Parse(Shown("ReviveCountDown")) < 1);
            Run("send InGameMenu ActivateRevive", "wait 0.5");
            Assert.Equal("100%", Shown("HealthBarText"));
            Assert.Null(Shown("ReviveFor"));
            Assert.Equal(101, Pref(HashIDs.PlayerCellsAmount));
            Run("touch Coin");
            Die();
            Run("send InGameMenu ActivateUnityAds true", "wait 0.5", "send InGameMenu ActivateRevive", "key Escape");
            Assert.Contains("[ad] video", Output);
            Assert.Equal("100%", Shown("HealthBarText"));
            Assert.Equal(102, Pref(HashIDs.PlayerCellsAmount));
            Die();
            Assert.Equal("600", Shown("ReviveFor"));
            Run("touch Coin", "send InGameMenu SkipRevive", "wait 0.5");
            Assert.Equal("Distance: " + Shown("DistanceIndicator") + " m", Shown("GameOverDistance"));
            Assert.Equal("Collected: 3", Shown("GameOverCells"));
            Assert.NotNull(Shown("NewLongestDistance"));
        }

        // InGameMenu: each paid revive raises the price, for that run; cells must exceed it, else a popup and one
        // game over (not a second when the countdown ends); a shorter next run ends by the countdown, without
        // badges; a later run quit from the pause menu is banked
        [Fact]
        public void RevivePriceCellsAndGameOverFigures()
        {
            World("currency_cells", 900);
            Die();
            Run("send InGameMenu ActivateRevive");
            Die();
            Assert.Equal("600", Shown("ReviveFor"));
            Run("send InGameMenu ActivateRevive");
            Assert.StartsWith("You don't have enough cells!", Shown("PopupMessage"));
            string total = Shown("GameOverTotalDistance");
            long first = Pref(HashIDs.PlayerDistance);
            Run("wait 8");
            Assert.Equal(total, Shown("GameOverTotalDistance"));
            Assert.Equal(1, Pref(HashIDs.TotalPlayedGames));
            Run("send InGameMenu Reload", "wait 3", Hit, Hit, Death);
            Assert.Equal("300", Shown("ReviveFor"));
            Run("wait 8");
            Assert.Equal($"Total: {first + Pref(HashIDs.PlayerDistance)} m", Shown("GameOverTotalDistance"));
            Assert.Equal(2, Pref(HashIDs.TotalPlayedGames));
            Assert.Null(Shown("NewLongestDistance"));
            Assert.Null(Shown("NewHighScore"));
            long cells = Pref(HashIDs.PlayerCellsAmount), banked = Pref(HashIDs.TotalDistance);
            Run("send InGameMenu Reload", "wait 3", "touch Coin", "wait 2", "key Escape");
            long run = long.Parse(Shown("DistanceIndicator"));
            Run("send InGameMenu MainMenu", "wait 1");
            Assert.Equal(cells + 1, Pref(HashIDs.PlayerCellsAmount));
            Assert.Equal(banked + run, Pref(HashIDs.TotalDistance));
        }

        // TakeDamage/RecoverDamage: a hit takes 100 / the Health upgrade's 3 s; a heart gives as much but
        // not on a full bar; the shield heals 10; the third hit kills
        [Fact]
        public void DamageAndRecoveryFollowTheHealthUpgrade()
        {
            Start("wait 1");
            Soomla.Store.StoreInventory.GiveItem("currency_cells", 500);
            Run("send HealthItem BuyItemUsingCells", "send LoadWorld LoadWorldId 5", "wait 3", "touch HeartPowerUp", Hit);
            Assert.Equal("67%", Shown("HealthBarText"));
            Run("touch ShieldPowerUp", "wait 10.1", Hit, Hit);
            Assert.Null(Shown("ReviveFor"));
            Run(Hit, Death);
            Assert.Equal("0%", Shown("HealthBarText"));
            Assert.NotNull(Shown("ReviveFor"));
        }

        // Job 16: Escape pauses and resumes (not while asked to quit); reload from the pause clears the run and
        // runs on; quitting banks it; the background pauses and saves
        [Fact]
        public void PauseQuitReloadAndBackground()
        {
            World();
            Run("touch Coin", "key Escape");
            string d = Shown("DistanceIndicator");
            Run("wait 1", "send InGameMenu ShowConfirmPopup", "key Escape");
            Assert.Equal(d, Shown("DistanceIndicator"));
            Assert.NotNull(Shown("ConfirmationQuestion"));
            Assert.NotNull(Shown("PauseTitle"));
            Run("send InGameMenu ConfirmNo", "key Escape", "wait 1");
            Assert.Null(Shown("PauseTitle"));
            Assert.NotEqual(d, Shown("DistanceIndicator"));
            Run("key Escape", "send InGameMenu Reload", "wait 3", "touch Coin", "touch Coin", "key Escape");
            Assert.Equal("2", Shown("InGameCells"));
            Assert.NotNull(Shown("PauseTitle"));
            Run("send InGameMenu ShowConfirmPopup", "send InGameMenu ConfirmYes", "wait 1");
            Assert.Equal("2", Shown("CellsText"));
            Run("send LoadWorld LoadWorldId 5", "wait 3", "background");
            Assert.NotNull(Shown("PauseTitle"));
            Start("wait 1");
            Assert.Equal("2", Shown("CellsText"));
        }

        // PlayerStateUpdate: after the spacecraft's stay the runner comes down and runs on
        [Fact]
        public void RunnerRunsOnAfterTheSpacecraft()
        {
            World();
            Run("touch SpaceCraftPowerUp", "wait 24");
            float z = Player.position.z;
            Run("wait 1");
            Assert.True(Player.position.z > z + 5);
            Assert.True(Player.position.y < 0.5f);
        }
    }
}
