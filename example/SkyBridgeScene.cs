/*
 * Lays out the bonus run: a landing platform, a coin prefab and three bridge tile prefabs
 * (straight, left and right), all given to BonusLevelGenerator, which starts with ten sections.
 * Build calls Tile, Point and Coin as shared helpers. Each tile gets BonusLocations start, end and
 * spawn points, plus three coins placed along its length. The tiles and coins carry
 * TrashManRecyclableObject.
 */
using System.Collections.Generic;
using UnityEngine;
using B = Example.Build;

namespace Example
{
    // Scene 4 "SkyBridgeBonus": the bonus run's generator with its pooled bridge tiles and coins.
    public static class SkyBridgeScene
    {
        const float TileLength = 20f;

        public static void Build()
        {
            var collected = B.Clip("cell_collected", 0.5f);

            // the platform the player lands on before the first tile is laid
            var landing = B.Obj("BridgeLanding");
            landing.transform.position = new Vector3(0f, 0f, 10f);
            // A box 1 high centred at y -0.5 puts its top face at y 0, the same height the tile
            // floors top out at. With the object at z 10, it reaches from z -5 to z 25 in world
            // space.
            B.Box(landing, new Vector3(10f, 1f, 30f)).center = new Vector3(0f, -0.5f, 0f);

            var coin = B.Prefab("BonusCoin", null, typeof(TrashManRecyclableObject));
            Coin(coin, collected);

            var generator = B.Add<BonusLevelGenerator>("BonusLevelGenerator");
            generator.middleTilePrefabs = new List<GameObject> { Tile("BridgeStraight", 0f, collected) };
            generator.turnLeftTilePrefabs = new List<GameObject> { Tile("BridgeLeft", -2f, collected) };
            generator.turnRightTilePrefabs = new List<GameObject> { Tile("BridgeRight", 2f, collected) };
            generator.coinPrefab = new[] { coin };
            generator.startingSections = 10;
        }

        // a pooled tile: its floor, start and end points (the end shifted by shift in x) and three coins
        static GameObject Tile(string name, float shift, AudioClip collected)
        {
            var tile = B.Prefab(name, null, typeof(TrashManRecyclableObject));
            // The floor runs from the tile's start to z TileLength and is centred at half the
            // shift in x, so BridgeLeft's floor sits 1 unit to the left.
            B.Box(tile, new Vector3(10f, 1f, TileLength)).center = new Vector3(shift / 2f, -0.5f, TileLength / 2f);
            var locations = tile.AddComponent<BonusLocations>();
            locations.StartTransform = Point("TileStart", tile, Vector3.zero);
            locations.EndTransform = Point("TileEnd", tile, new Vector3(shift, 0f, TileLength));
            locations.SpawnPoint = Point("SpawnPoint", tile, new Vector3(shift / 2f, 1f, TileLength / 2f));
            for (int i = 1; i <= 3; i++)
            {
                // Coins go at a quarter, a half and three quarters of the length (z 5, 10 and 15),
                // and their x follows the line from the start point to the end point: for
                // BridgeRight, x is 0.5, 1 and 1.5.
                float z = i * TileLength / 4f;
                Coin(Point("BonusCoin", tile, new Vector3(shift * z / TileLength, 1f, z)).gameObject, collected);
            }
            return tile;
        }

        static Transform Point(string name, GameObject parent, Vector3 local)
        {
            var point = B.Obj(name, parent.transform).transform;
            point.localPosition = local;
            return point;
        }

        static void Coin(GameObject coin, AudioClip collected)
        {
            B.Box(coin, Vector3.one, true);
            coin.AddComponent<Rotator>().rotateSpeed = 90f;
            var remove = coin.AddComponent<BonusRemoveByContact>();
            remove.powerUpCollected = collected;
            remove.scoreValue = 1;
        }
    }
}
