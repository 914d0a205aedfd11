/*
 * Builds the space-fighter scene: explosion prefabs, pooled prefabs for shots, hazards and a
 * collectible cell, a game controller given those prefabs, the player ship, and a boundary volume.
 * The prefabs are made first because the weapon, controller and ship fields reference them. Pooled
 * gives each prefab a TrashManRecyclableObject and a trigger box, and Hit adds a
 * Done_DestroyByContact carrying its explosions and score.
 */
using UnityEngine;
using B = Example.Build;

namespace Example
{
    // Scene 3 "Space_Fighter": the ship, the boundary and the game controller with its pooled hazards and shots.
    public static class FighterScene
    {
        public static void Build()
        {
            var playerExplosion = B.Prefab("PlayerExplosion");
            var enemyExplosion = B.Prefab("EnemyExplosion");

            // The player's bolt gets no Hit component. The enemy bolt does, with no explosion of
            // its own, the player explosion, and a score of 0.
            var playerBolt = Pooled("PlayerBolt", null, 0.3f);
            var enemyBolt = Pooled("EnemyBolt", "Enemy", 0.3f);
            Hit(enemyBolt, null, playerExplosion, 0);

            var asteroid = Pooled("Asteroid", "Enemy", 1f);
            Hit(asteroid, B.Prefab("AsteroidExplosion"), playerExplosion, 10);

            var enemyShip = Pooled("EnemyShip", "Enemy", 1f);
            Hit(enemyShip, enemyExplosion, playerExplosion, 20);
            // The enemy ship's weapon sound is a silent 0.5-second clip.
            enemyShip.AddComponent<AudioSource>().clip = B.Clip("weapon_enemy", 0.5f);
            var weapon = enemyShip.AddComponent<Done_WeaponController>();
            weapon.shot = enemyBolt;
            weapon.shotSpawn = B.Obj("ShotSpawn", enemyShip.transform).transform;
            // Enemy shots spawn 1 unit along −z; the player's spawn point is at +1.2 on z.
            weapon.shotSpawn.localPosition = new Vector3(0f, 0f, -1f);
            weapon.fireRate = 1.5f;
            weapon.delay = 0.5f;

            var cell = Pooled("Cell", null, 1f);
            var collect = cell.AddComponent<Done_CollectByContact>();
            collect.powerUpCollected = B.Clip("cell_collected", 0.5f);
            collect.scoreValue = 5;

            var controller = B.Add<Done_GameController>("GameController", null, "GameController");
            // The cell is listed among the hazards, so the controller receives the collectible in
            // the same array as the asteroid and the enemy ship.
            controller.hazards = new[] { asteroid, enemyShip, cell };
            controller.enemyShot = enemyBolt;
            controller.playerShot = playerBolt;
            controller.spawnValues = new Vector3(6f, 0f, 16f);
            controller.hazardCount = 10;
            controller.spawnWait = 0.75f;
            controller.startWait = 1f;
            controller.waveWait = 4f;

            var ship = B.Obj("PlayerShip", null, "Player");
            ship.AddComponent<Rigidbody>().useGravity = false;
            ship.AddComponent<AudioSource>().clip = B.Clip("weapon_player", 0.3f);
            B.Box(ship, Vector3.one, true);
            var pilot = ship.AddComponent<Done_PlayerController>();
            pilot.speed = 10f;
            pilot.tilt = 4f;
            // The ship's boundary limits are x −6..6 and z −4..8.
            pilot.boundary = new Done_Boundary { xMin = -6f, xMax = 6f, zMin = -4f, zMax = 8f };
            pilot.shot = playerBolt;
            pilot.shotSpawn = B.Obj("ShotSpawn", ship.transform).transform;
            pilot.shotSpawn.localPosition = new Vector3(0f, 0f, 1.2f);
            pilot.fireRate = 0.25f;

            var boundary = B.Obj("Boundary", null, "Boundary");
            boundary.transform.position = new Vector3(0f, 0f, 5f);
            // The box 16 × 10 × 24, centred at z = 5, spans x −8..8 and z −7..17. This encloses
            // the ship's limits and the z of 16 in spawnValues.
            B.Box(boundary, new Vector3(16f, 10f, 24f), true);
            boundary.AddComponent<Done_DestroyByBoundary>();
        }

        // a pooled prefab with a trigger box
        static GameObject Pooled(string name, string tag, float size)
        {
            // Shots use size 0.3 and every other pooled prefab uses 1, so their trigger boxes are
            // 0.3 or 1 unit cubes.
            var prefab = B.Prefab(name, tag, typeof(TrashManRecyclableObject));
            B.Box(prefab, Vector3.one * size, true);
            return prefab;
        }

        static void Hit(GameObject prefab, GameObject explosion, GameObject playerExplosion, int score)
        {
            var hit = prefab.AddComponent<Done_DestroyByContact>();
            hit.explosion = explosion;
            hit.playerExplosion = playerExplosion;
            hit.scoreValue = score;
        }
    }
}
