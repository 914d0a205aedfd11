/*
 * Drives the game with scripted step strings (waits, sends, touches, drags, swipes) through the
 * Start and Run helpers and then checks the loaded level, object counts, shown values and saved
 * prefs of each stage. Most tests begin with StartIn, so the World1 load steps always come first.
 * Count, Number, HitTwice, Next and AssertBridge read scene state between steps. Next writes
 * PreviousLevelName and UnlockedWorlds before every LoadNextLevel, so each of its calls starts
 * from values it set itself.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

namespace Game.Tests
{
    public class StageTests : GameTest
    {
        /// <summary>
        /// Split on '|' into three steps; with world id 5 the tests later find PreviousLevelName at
        /// 5 while World1 is loaded.
        /// </summary>
        const string World1 = "wait 1|send LoadWorld LoadWorldId 5|wait 3";

        /// <summary>
        /// The extra steps run after World1 has loaded; with no arguments only the World1 steps
        /// run.
        /// </summary>
        void StartIn(params string[] more)
        {
            Start(World1.Split('|').Concat(more).ToArray());
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects, so a pooled object that is deactivated
        /// drops out of this count.
        /// </summary>
        static int Count(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
        }

        /// <summary>
        /// Takes the last space-separated token, for example "alpha 0.025" gives 0.025f; a null
        /// value from Shown cannot be passed here.
        /// </summary>
        static float Number(string shown)
        {
            return float.Parse(shown.Split(' ').Last(), CultureInfo.InvariantCulture);
        }

        // Job 17: the ship boards into Space_Fighter; drag moves, a touch fires, hits score and recycle; no fuel: World2.
        [Fact]
        public void TheFighterStageFliesFightsAndLandsInTheNextWorld()
        {
            // After 1.9 s the level is still World1; the remaining 0.2 s and the 6 s wait bring in
            // Space_Fighter.
            StartIn("touch Spaceship", "wait 1.9");
            Assert.Equal("World1", Application.loadedLevelName);
            Run("wait 0.2", "drag 100 0", "wait 6");
            Assert.Equal("Space_Fighter", Application.loadedLevelName);
            Assert.True(GameObject.Find("PlayerShip").transform.position.x > 1f);
            Assert.Contains("[sound] weapon_player", Output);

            // Counts are taken first so each check is relative to however many copies are active.
            int ships = Count("EnemyShip"), cells = Count("Cell"), rocks = Count("Asteroid");
            Run("touch EnemyShip PlayerBolt", "touch Cell", "touch Asteroid Boundary", "wait 0.1");
            Assert.Equal(new[] { ships - 1, cells - 1, rocks - 1 }, new[] { Count("EnemyShip"), Count("Cell"), Count("Asteroid") });
            Assert.Equal("25", InGameMenu.Instance.inGameCellsText.text);
            Assert.Contains("[sound] cell_collected", Output);
            // The fuel value is the last shown token and must lie between 0.7 and 0.8 at this
            // point.
            Assert.InRange(Number(Shown("FuelLevel")), 0.7f, 0.8f);

            // The stage must still be running after 14 s and must have ended 3.5 s later, which
            // brackets the moment it hands over to World2.
            Run("wait 14");
            Assert.Equal("Space_Fighter", Application.loadedLevelName);
            Run("wait 3.5");
            Assert.Equal("World2", Application.loadedLevelName);
            Assert.Equal(6, Prefs.GetInt(HashIDs.PreviousLevelName));
        }

        // Done_CollectByContact, Done_DestroyByContact: with double_your_cells a cell and a kill count twice, also
        // when the pooled copy comes back
        [Fact]
        public void DoubleYourCellsCountsReusedFighterCellsAndKillsTwice()
        {
            // Only the menu is loaded here, so double_your_cells is held before the world and the
            // fighter stage load.
            Start("wait 1");
            Soomla.Store.StoreInventory.GiveItem("double_your_cells", 1);
            Run("send LoadWorld LoadWorldId 5", "wait 3", "touch Spaceship", "wait 9");
            HitTwice("EnemyShip", "PlayerBolt");
            // Two doubled kills give 80 cells, and the two doubled cells in HitTwice raise that to
            // 100.
            Assert.Equal("80", InGameMenu.Instance.inGameCellsText.text);
            HitTwice("Cell", "PlayerShip");
            Assert.Equal("100", InGameMenu.Instance.inGameCellsText.text);
        }

        // a contact with the copy nearest the player, then with that copy again once a wave spawns it anew
        void HitTwice(string name, string other)
        {
            // The copies are listed before the touch because once one is deactivated
            // FindObjectsOfType no longer returns it.
            var copies = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
            Run("drag 0 0", "touch " + name + " " + other);
            // Single throws unless exactly one listed copy was deactivated by the touch.
            var copy = copies.Single(t => !t.gameObject.activeSelf);
            // Polls at most 60 times at 0.25 s, so the pool has 15 s to bring the same copy back.
            for (int i = 0; i < 60 && !copy.gameObject.activeSelf; i++)
            {
                Run("wait 0.25");
            }
            Assert.True(copy.gameObject.activeSelf);
            Run("drag 0 0");
            // The second contact is sent straight to the reused copy with the other object's
            // collider, so it cannot land on a different copy.
            copy.SendMessage("OnTriggerEnter", GameObject.Find(other).GetComponent<Collider>());
        }

        // Job 18: the sky bridge power-up loads the bonus; tiles ahead, coins add cells; after 20 s back to World1.
        [Fact]
        public void TheSkyBridgeBonusRunsItsCountdownAndReturns()
        {
            StartIn("touch SkyBridgePowerUp", "wait 2.1");
            Assert.Equal("SkyBridgeBonus", Application.loadedLevelName);
            // The bonus starts with ten generated tiles, the same count AssertBridge expects
            // later.
            Assert.Equal(10, BonusLevelGenerator.generatedTiles.Count);
            Run("wait 5", "touch BonusCoin");
            Assert.Equal("1", Shown("InGameCells"));
            Assert.Contains("[sound] cell_collected", Output);
            // The countdown value is parsed from the last token; the range leaves room for frame
            // timing.
            Assert.InRange(Number(Shown("SkyBridgeDisplay")), 0.7f, 0.8f);
            // Still in the bonus after 12.5 more seconds and back in World1 4.5 s later, which
            // brackets the end of the countdown.
            Run("wait 12.5");
            Assert.Equal("SkyBridgeBonus", Application.loadedLevelName);
            Run("wait 4.5");
            Assert.Equal("World1", Application.loadedLevelName);
        }

        // Job 19: the world fades in; EndScene, pressed as a button, fades out, loads the next world, which fades in.
        [Fact]
        public void FadesInThenEndSceneFadesOutIntoTheNextWorld()
        {
            StartIn();
            float alpha = Number(Shown("SceneFadeInOut"));
            Run("wait 0.5");
            Assert.True(Number(Shown("SceneFadeInOut")) < alpha);
            Run("wait 3");
            Assert.Null(Shown("SceneFadeInOut"));

            var fade = GameObject.Find("SceneFadeInOut").GetComponent<GUITexture>();
            Run("send SceneFadeInOut EndScene");
            // One EndScene message moves alpha from 0 to 0.025, so each further send advances the
            // fade-out by a step.
            Assert.Equal("alpha 0.025", Shown("SceneFadeInOut"));
            // At most 200 sends, so a fade that never reaches 0.95 still ends the loop and the
            // World2 check fails instead of hanging.
            for (int i = 0; i < 200 && fade.color.a < 0.95f; i++)
            {
                Run("send SceneFadeInOut EndScene");
            }
            Run("wait 3");
            Assert.Equal("World2", Application.loadedLevelName);
            Run("wait 3");
            Assert.Null(Shown("SceneFadeInOut"));
        }

        // Job 26: World1's decorations spin, scroll, flash and vary; the event system and GC manager keep working.
        [Fact]
        public void WorldDecorationsMoveAndVary()
        {
            StartIn();
            var planet = GameObject.Find("Planet").transform;
            var stream = GameObject.Find("EnergyStream").GetComponent<Renderer>().materials[0];
            float turn = planet.rotation.eulerAngles.y, scroll = stream.GetTextureOffset("_MainTex").y;
            // Counts generation-2 collections; at least two more must happen during the one-second
            // wait.
            int collections = GC.CollectionCount(2);
            Run("wait 1");
            // Over one second the planet turns about 5 degrees and the stream texture scrolls
            // about 0.5.
            Assert.InRange(planet.rotation.eulerAngles.y - turn, 4.9f, 5.1f);
            Assert.InRange(stream.GetTextureOffset("_MainTex").y - scroll, 0.49f, 0.51f);
            Assert.NotEqual(0f, GameObject.Find("StormBolt").GetComponent<Renderer>().material.GetFloat("_StartSeed"));

            var parts = UnityEngine.Object.FindObjectsOfType<Transform>();
            Assert.Contains(parts, t => t.name == "FenceBar" && t.localPosition.x != 0f);
            Assert.Contains(parts, t => t.name == "FenceBar" && t.localPosition.y == 2f);
            // Angles are rounded so small float error still matches; the gates must face only 0
            // and 180 degrees.
            var turns = parts.Where(t => t.name == "LaserGate").Select(t => Mathf.Round(t.rotation.eulerAngles.y));
            Assert.Equal(new[] { 0f, 180f }, turns.Distinct().OrderBy(y => y));
            Assert.All(parts.Where(t => t.name == "Laser"), t => Assert.Equal(0f, t.position.y));
            Assert.NotNull(Find<EventSystemKeepAlive>());
            Assert.True(GC.CollectionCount(2) - collections >= 2);
        }

        // Job 26: Scoreboard.AddPoints, GetOrAddComponent, and the runner that SwipeManager moves and RigidbodyJump jumps.
        [Fact]
        public void ScoreboardComponentsAndTheSwipedRunner()
        {
            Start();
            // The false call lands in teamBlueScore and the true call in teamRedScore, as the next
            // assertion shows.
            Scoreboard.AddPoints(false, 2);
            Scoreboard.AddPoints(true, -1);
            Assert.Equal((2, -1), (Find<Scoreboard>().teamBlueScore, Find<Scoreboard>().teamRedScore));

            Run(World1.Split('|'));
            var runner = GameObject.Find("Runner").transform;
            var added = runner.GetOrAddComponent<AudioSource>();
            // A second call must return the component added by the first instead of adding
            // another.
            Assert.Same(added, runner.GetOrAddComponent<AudioSource>());
            // A left swipe moves the runner past x -0.9 within 1 s; an up swipe lifts it above y
            // 1.3 within 0.2 s.
            Run("swipe Left", "wait 1");
            Assert.True(runner.localPosition.x < -0.9f);
            Run("swipe Up", "wait 0.2");
            Assert.True(runner.localPosition.y > 1.3f);
        }

        // Rule: LoadNextLevel steps to the next world only when unlocked enough, and after the last world or none goes to the first.
        [Fact]
        public void NextLevelStepsWhenUnlockedAndWrapsAfterTheLastWorld()
        {
            StartIn();
            // The same previous value 7 gives World3 with 2 worlds unlocked and World4 with 3,
            // while 8 with 4 unlocked and 0 with 1 both wrap to World1.
            Assert.Equal("World3", Next(7, 2));
            Assert.Equal("World4", Next(7, 3));
            Assert.Equal("World1", Next(8, 4));
            Assert.Equal("World1", Next(0, 1));
            // Loading World1 overwrote the 0 that Next stored, leaving 5.
            Assert.Equal(5, Prefs.GetInt(HashIDs.PreviousLevelName));
        }

        /// <summary>
        /// Both prefs are written before LoadNextLevel is sent, and the 3 s wait lets the new level
        /// finish loading before its name is read.
        /// </summary>
        string Next(int previous, int unlocked)
        {
            Prefs.SetInt(HashIDs.PreviousLevelName, previous);
            Prefs.SetInt(HashIDs.UnlockedWorlds, unlocked);
            Run("send SceneFadeInOut LoadNextLevel", "wait 3");
            return Application.loadedLevelName;
        }

        // Rule: bridge tiles join end to start, turns are undone by the next tile, and tiles 30 behind the player are recycled.
        [Fact]
        public void BridgeTilesJoinEndToStartAndRecycleBehindThePlayer()
        {
            StartIn("touch SkyBridgePowerUp", "wait 2.1");
            AssertBridge();
            Run("wait 12");
            // More than 13 tiles generated while only ten remain listed shows that tiles behind
            // the player were recycled.
            Assert.True(Find<BonusLevelGenerator>().totalGeneratedTiles > 13);
            AssertBridge();
        }

        static void AssertBridge()
        {
            var tiles = BonusLevelGenerator.generatedTiles.Select(t => t.GetComponent<BonusLocations>()).ToList();
            float z = ThirdPersonUserControl.Instance.transform.position.z;
            Assert.Equal(10, tiles.Count);
            for (int i = 0; i < tiles.Count; i++)
            {
                // Every listed tile must be active and no more than 30 units behind the player's
                // z.
                Assert.True(tiles[i].gameObject.activeSelf && z <= tiles[i].transform.position.z + 30f);
                // Tile ends round to x -2, 0 or 2.
                Assert.Contains(Mathf.Round(tiles[i].EndTransform.position.x), new[] { -2f, 0f, 2f });
                // Each tile after the first must start within 0.01 of where the previous one ends.
                Assert.True(i == 0 || (tiles[i].StartTransform.position - tiles[i - 1].EndTransform.position).magnitude < 0.01f);
            }
        }
    }
}
