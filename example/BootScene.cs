/*
 * Builds the boot scene's objects in code: a ReusedObjectsController holding two AudioListeners,
 * the AutoCam rig with the main camera, the in-game menu HUD, the player, a black fade overlay and
 * the game's manager objects. Build creates the camera before calling Player, because Player
 * stores that camera on the control component. The menu listener sits under the controller, while
 * the game listener is added to the camera disabled, so only one listener is enabled at start. The
 * Build helpers (Add, Obj, Label, Panel, Prefab) create each object, and the wiring is done by
 * assigning the resulting components and objects to the components' public fields.
 */
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    // Scene 0: the persistent objects. Each keeps itself across loads; ReusedObjectsController then opens the menu.
    public static class BootScene
    {
        public static void Build()
        {
            var reused = Add<ReusedObjectsController>("ReusedObjectsController");
            // The listener is made a child of the controller's transform, so the menu listener is
            // part of the controller's hierarchy rather than a separate root.
            reused.menuAudioListner = Add<AudioListener>("MenuAudioListener", reused.transform);

            // the main camera follows the player on the AutoCam rig and carries the game's listener
            var autoCam = Add<AutoCam>("AutoCam");
            // The "MainCamera" tag is what Unity's Camera.main looks up, so this is the camera
            // other code gets from Camera.main.
            var camera = Add<Camera>("MainCamera", autoCam.transform, "MainCamera");
            // The camera sits 3 units up and 6 back from the rig's origin, so it views the rig's
            // target from behind and above.
            camera.transform.localPosition = new Vector3(0f, 3f, -6f);
            reused.gameAudioListner = camera.gameObject.AddComponent<AudioListener>();
            // It is disabled so it does not run alongside the enabled menu listener. Unity expects
            // a single active AudioListener.
            reused.gameAudioListner.enabled = false;

            // Hud and Player run after the camera exists; Player needs the camera passed in.
            Hud();
            Player(camera);

            // A GUITexture tinted black, with SceneFadeInOut added to the same object.
            var fade = Add<GUITexture>("SceneFadeInOut");
            fade.color = Color.black;
            fade.gameObject.AddComponent<SceneFadeInOut>();

            Add<Game_Controller>("Game_Controller");
            // the managers without a keeper of their own ride on the persistent ReusedObjectsController
            Add<Scoreboard>("Scoreboard", reused.transform);
            // HashIDs and FacebookIntegration are separate root objects, not children of the
            // controller.
            Add<HashIDs>("HashIDs");
            Add<FacebookIntegration>("FacebookIntegration");
            // GarbageCollectManager is internal to the game's assembly.
            Obj("GarbageCollectManager", reused.transform).AddComponent(typeof(HashIDs).Assembly.GetType("GarbageCollectManager"));
        }

        // InGameMenu and its HUD
        static void Hud()
        {
            // Every HUD panel and label below is parented under the InGameMenu object's transform.
            var menu = Add<InGameMenu>("InGameMenu");
            var hud = menu.transform;
            // Panel creates objects inactive by default; in this method only the health and meter
            // panels are created active.
            menu.pausePanel = Panel("PausePanel", hud);
            Label("PauseTitle", menu.pausePanel.transform, "Paused");
            menu.confirmationPanel = Panel("ConfirmationPanel", hud);
            Label("ConfirmationQuestion", menu.confirmationPanel.transform, "Quit to the main menu?");

            menu.revivePanel = Panel("RevivePanel", hud);
            var revive = menu.revivePanel.transform;
            menu.reviveCountDown = Add<Image>("ReviveCountDown", revive);
            // These texts are initial placeholders; the revive panel itself starts inactive.
            menu.reviveFor = Label("ReviveFor", revive, "300");
            menu.youHave = Label("YouHave", revive, "0");
            // The button field receives the GameObject of a Text label, not a Button component.
            menu.UnityAdsButton = Label("UnityAdsButton", revive, "Watch a video").gameObject;

            menu.healthPanel = Panel("HealthPanel", hud, true);
            // Both sliders use a normalised 0..1 range and start full at 1.
            menu.healthBar = Add<Slider>("HealthBar", menu.healthPanel.transform);
            menu.healthBar.minValue = 0f;
            menu.healthBar.maxValue = 1f;
            menu.healthBar.value = 1f;
            menu.healthBarText = Label("HealthBarText", menu.healthPanel.transform, "100%");
            // The listener is added after value = 1 is set, so building does not trigger it. The
            // lambda discards the new value and just calls UpdateHealthBarText.
            menu.healthBar.onValueChanged.AddListener(value => menu.UpdateHealthBarText());

            menu.meterPanel = Panel("MeterPanel", hud, true);
            menu.currentDistanceIndicator = Label("DistanceIndicator", menu.meterPanel.transform, "0");
            menu.inGameCellsText = Label("InGameCells", menu.meterPanel.transform, "0");
            menu.inGameScore = Label("InGameScore", menu.meterPanel.transform, "0");

            menu.fuelLevelPanel = Panel("FuelLevelPanel", hud);
            menu.fuelLevel = Add<Slider>("FuelLevel", menu.fuelLevelPanel.transform);
            menu.fuelLevel.minValue = 0f;
            menu.fuelLevel.maxValue = 1f;
            menu.fuelLevel.value = 1f;

            // each power-up timer sits in its own frame; the game shows and hides both
            menu.shieldDisplay = Timer("Shield", hud);
            // Each call produces an inactive frame with its Image inside, so a display stays
            // hidden until its frame is activated.
            menu.magnetDisplay = Timer("Magnet", hud);
            menu.InvincibleDisplay = Timer("Invincible", hud);
            menu.skyBridgeDisplay = Timer("SkyBridge", hud);

            menu.popupPanel = Panel("PopupPanel", hud);
            menu.pouupMessageLabel = Label("PopupMessage", menu.popupPanel.transform);

            menu.gameOver = Panel("GameOverPanel", hud);
            // GameOverPanel is added onto the panel object itself, and its fields point at the
            // panel's children.
            var over = menu.gameOver.AddComponent<GameOverPanel>();
            var t = menu.gameOver.transform;
            over.distance = Label("GameOverDistance", t);
            over.cells = Label("GameOverCells", t);
            over.totalCells = Label("GameOverTotalCells", t);
            over.score = Label("GameOverScore", t);
            over.totalDistance = Label("GameOverTotalDistance", t);
            over.newLongestDistance = Add<Image>("NewLongestDistance", t);
            over.newCollectedCells = Add<Image>("NewCollectedCells", t);
            over.newHighScore = Add<Image>("NewHighScore", t);
        }

        /// <summary>
        /// Creates an inactive frame named name + "Timer" under hud, puts an Image named name +
        /// "Display" inside it, and returns the Image. For example, "Shield" gives ShieldTimer
        /// containing ShieldDisplay.
        /// </summary>
        static Image Timer(string name, Transform hud)
        {
            var frame = Panel(name + "Timer", hud);
            return Add<Image>(name + "Display", frame.transform);
        }

        // the runner: body, controls, its models and the objects its power-ups switch
        static void Player(Camera mainCamera)
        {
            // The player is a root object tagged "Player". Commands.Touch falls back to this tag
            // when no ThirdPersonUserControl is found.
            var player = Obj("Player", null, "Player");
            var body = player.AddComponent<Rigidbody>();
            // Freezing rotation stops collisions from tipping the capsule over.
            body.freezeRotation = true;
            var capsule = player.AddComponent<CapsuleCollider>();
            // A capsule 2 high centred at y = 1 spans y 0..2, so the player's origin is at its
            // feet.
            capsule.center = new Vector3(0f, 1f, 0f);
            capsule.height = 2f;
            capsule.radius = 0.5f;
            player.AddComponent<Animator>();
            player.AddComponent<ThirdPersonCharacter>();
            player.AddComponent<ThirdPersonHeadBob>();
            var control = player.AddComponent<ThirdPersonUserControl>();
            var p = player.transform;

            control.cam = mainCamera.transform;
            control.mainCamera = mainCamera;
            // Clip makes a silent 2-second mono clip: 2 × 44100 = 88200 samples at 44100 Hz.
            control.deathClip = Clip("PlayerDeath", 2f);
            control.shieldCollectionMaterial = Material("ShieldGlow");
            control.magnetCollectionMaterial = Material("MagnetGlow");

            control.specialGlowPlane = Obj("GlowPlane", p);
            control.specialGlowPlane.AddComponent<MeshRenderer>().material = Material("Glow");

            // the magnet's reach: a large trigger tagged Player, so cells it touches are collected
            var magnet = Obj("MagnetCollider", p, "Player");
            // The trigger box 12 × 4 × 12 is centred on the player, so it reaches 6 units to every
            // side horizontally and 2 units above and below.
            Box(magnet, new Vector3(12f, 4f, 12f), true);
            control.magnetCollider = magnet.transform;

            control.missileCollection = Obj("MissileCollection", p);
            control.missileCollection.AddComponent<MeshRenderer>().material = Material("Missile");

            // a floor under the feet that the missile power-up lands the player on
            control.FlyPlayerGround = Obj("FlyPlayerGround", p);
            // Centred 0.1 below the origin with a thickness of 0.2, the box spans y −0.2..0. Its
            // top is exactly at the capsule's bottom.
            control.FlyPlayerGround.transform.localPosition = new Vector3(0f, -0.1f, 0f);
            Box(control.FlyPlayerGround, new Vector3(8f, 0.2f, 8f));

            control.starTrooperLevel = Obj("StarTrooperLevel", p);
            // This second camera is a child of the level object, so deactivating the level on the
            // next step also stops it rendering.
            control.StarTrooperCamera = Add<Camera>("StarTrooperCamera", control.starTrooperLevel.transform);
            control.StarTrooperCamera.transform.localPosition = new Vector3(0f, 6f, -4f);
            control.starTrooperLevel.SetActive(false);

            // The order matches the menu's character list in MenuScene (Space Runner, Star
            // Trooper, Mech Pilot, Cyber Ninja), so index i means the same character in both
            // places.
            string[] models = { "SpaceRunnerModel", "StarTrooperModel", "MechPilotModel", "CyberNinjaModel" };
            control.characters = new GameObject[models.Length];
            for (int i = 0; i < models.Length; i++)
            {
                // Each model is created untagged and gets an Animator and a MeshRenderer.
                control.characters[i] = Prefab(models[i], null, typeof(Animator), typeof(MeshRenderer));
            }
        }
    }
}
