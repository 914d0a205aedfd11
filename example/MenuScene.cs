/*
 * Builds the main-menu scene around a MenuManager: character entries, the select button, the audio
 * toggle, exit and popup panels, store items, social login panels with a high-score list,
 * progress-tool inputs, tagged score labels, world locks, cloud-save panels and the store object.
 * Most of the UI is parented under the MenuManager and assigned to its fields. Item, Facebook,
 * ProgressTools and Scores each add one group, and LoadWorld and GPCloudSave keep a reference back
 * to the same MenuManager.
 */
using Soomla.Store.SpaceRush;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    // Scene 1: the main menu with characters, store, audio, worlds, cloud save, Facebook and progress tools.
    public static class MenuScene
    {
        public static void Build()
        {
            // The MenuManager object carries the "MenuManager" tag.
            var menu = Add<MenuManager>("MenuManager", null, "MenuManager");
            var m = menu.transform;

            // the characters, as many as the player has models (ThirdPersonUserControl.characters)
            string[] names = { "Space Runner", "Star Trooper", "Mech Pilot", "Cyber Ninja" };
            // Costs line up with the names by index. Only index 0 starts unlocked, at cost 0.
            int[] costs = { 0, 2000, 5000, 10000 };
            menu.characters = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Spaces are removed from the object names, so "Space Runner" becomes SpaceRunner.
                var character = Add<CharacterProperties>(names[i].Replace(" ", ""), m);
                character.characterName = names[i];
                character.cost = costs[i];
                character.unlocked = i == 0;
                menu.characters[i] = character.gameObject;
            }
            // Like the HUD buttons, the select button is the GameObject of a Text label.
            menu.characterSelectButton = Label("SelectButton", m, "Select").gameObject;
            menu.characterSelectButton.AddComponent<DisableSelectButton>();
            menu.characterActive = Add<Image>("CharacterActive", m).gameObject;
            // The array order matters: the cost label, inside an active CostPanel, comes first,
            // and the name label second.
            menu.characterPropertiesDisplay = new[]
            {
                Label("CharacterCost", Panel("CharacterCostPanel", m, true).transform),
                Label("CharacterName", m)
            };

            // the audio toggle calls MenuManager.AudioToggle(itself) on every change
            menu.audioON = Add<Toggle>("AudioToggle", m);
            // isOn is set before the listener is added, so building does not call AudioToggle.
            menu.audioON.isOn = true;
            menu.audioON.onValueChanged.AddListener(on => menu.AudioToggle(menu.audioON));

            menu.exitPanel = Panel("ExitPanel", m);
            Label("ExitQuestion", menu.exitPanel.transform, "Exit the game?");
            // The store panel is created active, unlike the exit and popup panels.
            menu.StorePanel = Panel("StorePanel", m, true);
            // The arguments are the display cost and seconds as strings; Item writes them into
            // Text labels.
            Item("Shield", "200", "10", menu.StorePanel.transform);
            Item("Magnet", "200", "10", menu.StorePanel.transform);
            Item("Health", "500", "2", menu.StorePanel.transform);
            Item("SlowMO", "200", "10", menu.StorePanel.transform);
            Item("Fighter", "200", "20", menu.StorePanel.transform);
            Item("SkyBridge", "200", "20", menu.StorePanel.transform);
            Item("Invincible", "200", "10", menu.StorePanel.transform);

            menu.popupMessagePanel = Panel("PopupMessagePanel", m);
            menu.popupMessagePanel.AddComponent<PopUpMessage>();
            menu.popupMessageText = Label("PopupMessageText", menu.popupMessagePanel.transform);

            Facebook(menu);
            ProgressTools(m);
            Scores();

            var world = Add<LoadWorld>("LoadWorld");
            world.menuManager = menu;
            world.lockImages = new[]
            {
                Add<Image>("World2Lock", world.transform).gameObject,
                Add<Image>("World3Lock", world.transform).gameObject,
                Add<Image>("World4Lock", world.transform).gameObject
            };

            var cloud = Add<GPCloudSave>("GPCloudSave");
            cloud.gameObject.AddComponent<AchievementsList>();
            cloud.menuManager = menu;
            cloud.dataDisplay = Label("GoogleUser", cloud.transform, "logged Out");
            cloud.saveGamePanel = Panel("SaveGamePanel", cloud.transform);
            Label("SaveGameTitle", cloud.saveGamePanel.transform, "Cloud save");
            cloud.googleLoginPanel = Panel("GoogleLoginPanel", cloud.transform);
            Label("GoogleLoginQuestion", cloud.googleLoginPanel.transform, "Sign in to Google Play Games?");
            cloud.debugText = Label("StatsText", cloud.transform);
            Label("StepsInput", cloud.transform, "1");

            Add<SpaceRushStore>("SpaceRushStore");
            Add<EventSystemKeepAlive>("EventSystem");
        }

        // one upgrade of the store: its cost, level slider (1..7) and seconds
        static void Item(string itemName, string cost, string seconds, Transform store)
        {
            var item = Add<ShoppingItem>(itemName + "Item", store);
            item.itemName = itemName;
            // Every item gets a cost multiplier of 2, and its level slider runs from 1 to 7,
            // starting at 1.
            item.costMultiplier = 2;
            item.cost = Label(itemName + "Cost", item.transform, cost);
            item.currentSeconds = Label(itemName + "Seconds", item.transform, seconds);
            item.currentLevel = Add<Slider>(itemName + "Level", item.transform);
            item.currentLevel.minValue = 1f;
            item.currentLevel.maxValue = 7f;
            item.currentLevel.value = 1f;
        }

        static void Facebook(MenuManager menu)
        {
            var m = menu.transform;
            menu.fBUserName = Label("FBUserName", m);
            menu.fBUserProfilePicture = Add<RawImage>("FBUserPicture", m);
            // A blank 1 × 1 texture named "nothing" fills the picture slot.
            menu.fBUserProfilePicture.texture = Texture("nothing");
            menu.facebookLoginPanel = Panel("FacebookLoginPanel", m);
            Label("FacebookLoginQuestion", menu.facebookLoginPanel.transform, "Connect to Facebook?");
            menu.facebookPanel = Panel("FacebookPanel", m);
            Label("FacebookTitle", menu.facebookPanel.transform, "Friends' high scores");

            // one row of the friends' high scores; ScrollableList makes a copy per friend
            var row = Prefab("HighScoreItem", null, typeof(RectTransform), typeof(HighScoreUIItem));
            var item = row.GetComponent<HighScoreUIItem>();
            item.friendName = Label("FriendName", row.transform);
            item.friendScore = Label("FriendScore", row.transform);
            item.friendRank = Label("FriendRank", row.transform);
            item.friendProfilePicture = Add<RawImage>("FriendPicture", row.transform);
            item.dareButton = Label("DareButton", row.transform, "Dare").gameObject;
            // Each row is 600 × 80 and the grid is 600 × 480, which is tall enough for six rows.
            row.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 80f);
            menu.highScoreUIItem = row;

            var grid = Obj("HighScoreGrid", menu.facebookPanel.transform);
            grid.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 480f);
            menu.highScoreUIGrid = grid;
            menu.scrollableList = grid.AddComponent<ScrollableList>();
            menu.scrollableList.itemPrefab = row;
            // The list starts with no items.
            menu.scrollableList.itemCount = 0;
        }

        // the fields the progress tools read (IncreaseDistance, IncreaseCells)
        static void ProgressTools(Transform m)
        {
            // The tools panel is active, and its inputs start at 1000.
            var tools = Panel("ProgressTools", m, true);
            Label("DistanceInput", tools.transform, "1000");
            Label("CellsInput", tools.transform, "1000");
        }

        // the menu's labels that Score finds by tag
        static void Scores()
        {
            var score = Add<Score>("Score");
            foreach (var tag in new[] { "CellsText", "ScoreText", "DistanceText", "XpText" })
            {
                // Each label is tagged with its own name, for example CellsText.
                Label(tag, score.transform, "0").gameObject.tag = tag;
            }
        }
    }
}
