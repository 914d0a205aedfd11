/*
 * Boots from scene 0 and checks that the menu opens with the persistent player and in-game menu
 * present but inactive, then that loading World1 keeps the same player instance and activates
 * both. The number of enabled audio listeners must be exactly one in both places.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        static bool Shows<T>() where T : Component
        {
            return Find<T>() != null && Find<T>().gameObject.activeInHierarchy;
        }

        static int Listening()
        {
            // Only enabled listeners count, so a disabled listener on a hidden object is not
            // included.
            return Object.FindObjectsOfType<AudioListener>().Count(l => l.enabled);
        }

        // Job 1: scene 0 boots into the menu; the persistent objects stay, hidden there and shown in a world.
        [Fact]
        public void BootOpensTheMenuAndKeepsThePlayerForTheWorlds()
        {
            Start("wait 1");
            Assert.Equal("Menu", Application.loadedLevelName);
            var player = ThirdPersonUserControl.Instance;
            Assert.False(player.gameObject.activeSelf);
            Assert.False(InGameMenu.Instance.gameObject.activeSelf);
            Assert.Equal(1, Listening());

            Run("send LoadWorld LoadWorldId 5", "wait 3");
            Assert.Equal("World1", Application.loadedLevelName);
            // The player object carries over from the menu instead of being recreated by the
            // world.
            Assert.Same(player, ThirdPersonUserControl.Instance);
            Assert.True(player.gameObject.activeSelf);
            Assert.True(InGameMenu.Instance.gameObject.activeSelf);
            Assert.Equal(1, Listening());
            Assert.NotNull(Shown("DistanceIndicator"));
        }
    }
}
