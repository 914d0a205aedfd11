using System.Collections.Generic;
using UnityEngine;
using B = Example.Build;

namespace Example
{
    // Scenes 5..8, the four worlds: the ground, the object generator with its pooled prefabs and spawn rows,
    // power-ups, turn triggers, the spaceship's travel area and decorations. The player lives in Boot.
    public static class WorldScenes
    {
        // the power-ups, named by their PlayerStateUpdate type (their tag)
        static readonly string[] PowerUps =
        {
            "ShieldCollection", "MagnetCollection", "HeartCollection", "SlowMoCollection",
            "SpaceCraftCollection", "MissileCollection", "SkyBridgeCollection"
        };

        // the three lanes of a spawn row, in ObjectGenerator's order: lane 2 is the middle one
        static readonly float[] LaneX = { 2f, -2f, 0f };
        const float RowStart = 40f, RowGap = 25f;

        public static void Build5() { World(1, 10, true); }
        public static void Build6() { World(2, 12, false); }
        public static void Build7() { World(3, 14, false); }
        public static void Build8() { World(4, 16, false); }

        static void World(int world, int rows, bool runner)
        {
            var hitClip = B.Clip("player_hit_enemy", 0.5f);
            float end = RowStart + rows * RowGap;

            var ground = B.Obj("Ground");
            // long enough for runs of several kilometres, wide enough for the turns
            B.Box(ground, new Vector3(4000f, 1f, 20000f)).center = new Vector3(0f, -0.5f, 9000f);
            ground.AddComponent<MeshRenderer>().material = B.Material("World" + world + "Ground");

            // pooled prefabs
            var explosion = B.Prefab("Explosion", null, typeof(TrashManRecyclableObject)).transform;
            var coin = B.Prefab("Coin", null, typeof(TrashManRecyclableObject));
            Pickup(coin);
            var remove = coin.AddComponent<BonusRemoveByContact>();
            remove.powerUpCollected = B.Clip("cell_collected", 0.5f);
            remove.scoreValue = 1;

            var powerUps = new GameObject[PowerUps.Length];
            var placed = B.Obj("PlacedPowerUps").transform;
            for (int i = 0; i < PowerUps.Length; i++)
            {
                powerUps[i] = B.Prefab(PowerUpName(i), PowerUps[i], typeof(TrashManRecyclableObject));
                Pickup(powerUps[i]);
                // one of each also stands ahead of the start
                var one = B.Obj(PowerUpName(i), placed, PowerUps[i]);
                one.transform.position = new Vector3(LaneX[i % 3], 1f, 20f + 2f * i);
                Pickup(one);
            }

            var generator = B.Add<ObjectGenerator>("ObjectGenerator", null, "ObjectGenerator");
            generator.enemyPrefab = new[] { Enemy("Robot", explosion, hitClip), Enemy("Mech", explosion, hitClip) };
            generator.coinPrefab = new[] { coin };
            generator.powerUpsPrefabs = powerUps;
            generator.obstaclesPrefabs = new[] { LaserGate(explosion, hitClip, world), Fence(explosion, hitClip) };
            generator.particleEffectsPrefabs = new List<Transform> { explosion };
            generator.generatedObjects = new List<GameObject>();
            generator.spawnPoints = new[] { SpawnRows(rows) };

            // the turns: a loop of four triggers past the spaceship
            float loop = end + 60f;
            Trigger("Turn_Right_Trigger", new Vector3(0f, 1f, loop), null);
            Trigger("Turn_Forward_Trigger", new Vector3(60f, 1f, loop), null);
            Trigger("Turn_Left_Trigger", new Vector3(60f, 1f, loop + 60f), null);
            Trigger("Turn_Back_Trigger", new Vector3(0f, 1f, loop + 60f), null);

            Spaceship(end + 10f);
            Decorations(world, end);
            if (runner)
            {
                Runner();
            }
        }

        static string PowerUpName(int i)
        {
            return PowerUps[i].Replace("Collection", "PowerUp");
        }

        // a spinning trigger
        static void Pickup(GameObject go)
        {
            B.Box(go, Vector3.one, true);
            go.AddComponent<Rotator>().rotateSpeed = 90f;
        }

        static GameObject Trigger(string name, Vector3 position, Transform parent, string tag = null)
        {
            var go = B.Obj(name, parent, tag);
            go.transform.position = position;
            B.Box(go, new Vector3(6f, 2f, 2f), true);
            return go;
        }

        static GameObject Child(string name, Transform parent, Vector3 local)
        {
            var go = B.Obj(name, parent);
            go.transform.localPosition = local;
            return go;
        }

        // spawn rows along z, each with its three lanes turned to face the oncoming player
        static Transform SpawnRows(int rows)
        {
            var points = B.Obj("SpawnPoints");
            points.AddComponent<LaneRandomize>();
            for (int r = 0; r < rows; r++)
            {
                string name = r == 3 ? "SpawnPointJumpM" : r == 8 ? "SpawnPointJump" : "SpawnPoint" + r;
                var row = Child(name, points.transform, new Vector3(0f, 0f, RowStart + r * RowGap));
                for (int lane = 0; lane < LaneX.Length; lane++)
                {
                    Child("Lane" + lane, row.transform, new Vector3(LaneX[lane], 0f, 0f)).transform.localRotation =
                        Quaternion.Euler(0f, 180f, 0f);
                }
            }
            return points.transform;
        }

        // a walking enemy: a radar trigger that relays to the root, and a body that hurts and punches
        static GameObject Enemy(string name, Transform explosion, AudioClip hitClip)
        {
            var enemy = B.Prefab(name, "Enemy", typeof(TrashManRecyclableObject), typeof(EnemyController),
                typeof(SetSpeed), typeof(MechMove));
            enemy.GetComponent<Rigidbody>().useGravity = false;
            // footsteps stay silent (no step sounds): every robot of the level would be heard at once
            enemy.GetComponent<AudioSource>().clip = B.Clip(name + "_step", 0.45f);
            enemy.GetComponent<EnemyController>().sounds = new AudioClip[0];

            var radar = Child(name + "Radar", enemy.transform, new Vector3(0f, 1f, 0f));
            B.Box(radar, new Vector3(6f, 2f, 30f), true);
            radar.AddComponent<Radar>().target = enemy;

            var body = Child(name + "Body", enemy.transform, new Vector3(0f, 1f, 0f));
            B.Box(body, new Vector3(1f, 2f, 1f), true);
            Host.AnimatorState(body.AddComponent<Animator>(), "DoPunch", "Base Layer.Hit");
            body.AddComponent<Punch>();
            var hit = Hurt(body, explosion, hitClip);
            hit.despawnEnemy = true;
            hit.despawnGameObject = enemy;
            return enemy;
        }

        static EnemyCollision Hurt(GameObject go, Transform explosion, AudioClip hitClip)
        {
            var hit = go.AddComponent<EnemyCollision>();
            hit.explosion = explosion;
            hit.playerHitEnemy = hitClip;
            return hit;
        }

        // an obstacle across the lanes with a lightning laser at the fence level
        static GameObject LaserGate(Transform explosion, AudioClip hitClip, int world)
        {
            var gate = B.Prefab("LaserGate", null, typeof(TrashManRecyclableObject), typeof(RandomRotationY));
            B.Box(gate, new Vector3(6f, 1f, 0.5f), true);
            Hurt(gate, explosion, hitClip);
            var laser = Child("Laser", gate.transform, new Vector3(0f, 1f, 0f));
            laser.AddComponent<LaserPosition>();
            laser.AddComponent<MeshRenderer>().materials = new[] { B.Material("World" + world + "Laser") };
            laser.AddComponent<LightningBolt>();
            laser.AddComponent<ScrollingUVs>();
            return gate;
        }

        // a fence bar that takes a random lane and height each time it is laid
        static GameObject Fence(Transform explosion, AudioClip hitClip)
        {
            var fence = B.Prefab("Fence", null, typeof(TrashManRecyclableObject));
            var bar = Child("FenceBar", fence.transform, Vector3.zero);
            B.Box(bar, new Vector3(2f, 1f, 0.5f), true);
            bar.AddComponent<RandomX>();
            bar.AddComponent<RandomY>();
            Hurt(bar, explosion, hitClip);
            return fence;
        }

        // the parked ship (Done_TravellingController) and the travel area before it
        static void Spaceship(float z)
        {
            var dock = B.Obj("SpaceshipDock");
            dock.transform.position = new Vector3(0f, 0f, z);
            var area = Trigger("TravelArea", new Vector3(0f, 1f, z), dock.transform, "TravelArea");
            area.GetComponent<BoxCollider>().size = new Vector3(6f, 2f, 10f);

            var ship = Child("Spaceship", dock.transform, new Vector3(0f, 1f, 10f));
            B.Box(ship, new Vector3(4f, 2f, 4f), true);
            ship.AddComponent<Rigidbody>().useGravity = false;
            var travel = ship.AddComponent<Done_TravellingController>();
            travel.speed = 5f;
            travel.maxSpeed = 30f;
            travel.spaceshipFly = B.Clip("spaceship_fly", 2f);
            travel.engine1 = Child("Engine1", ship.transform, new Vector3(-1f, 0f, -2f));
            travel.engine2 = Child("Engine2", ship.transform, new Vector3(1f, 0f, -2f));
            travel.engine1.SetActive(false);
            travel.engine2.SetActive(false);
        }

        static void Decorations(int world, float end)
        {
            var planet = B.Obj("Planet");
            planet.transform.position = new Vector3(80f, 40f, end);
            planet.AddComponent<Rotator>();

            var stream = B.Obj("EnergyStream");
            stream.transform.position = new Vector3(-12f, 0f, end / 2f);
            stream.AddComponent<MeshRenderer>().materials = new[] { B.Material("World" + world + "Stream") };
            stream.AddComponent<ScrollingUVs>().uvAnimationRate = new Vector2(0f, 0.5f);

            var storm = B.Obj("StormBolt");
            storm.transform.position = new Vector3(12f, 20f, end / 2f);
            storm.AddComponent<MeshRenderer>().material = B.Material("World" + world + "Bolt");
            storm.AddComponent<LightningBolt>();
        }

        // a runner beside the track: SwipeManager moves it between lanes and has RigidbodyJump jump or slide it
        static void Runner()
        {
            var track = B.Obj("RunnerTrack");
            track.transform.position = new Vector3(-10f, 0f, 20f);
            // a capsule 2 tall around the pivot, 1 above the feet
            var runner = Child("Runner", track.transform, new Vector3(0f, 1f, 0f));
            runner.AddComponent<CapsuleCollider>();
            runner.AddComponent<RigidbodyJump>();
            B.Add<SwipeManager>("RunnerControl").Player = runner;
        }
    }
}
