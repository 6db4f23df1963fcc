/*
 * Runs the chocolate-egg machine: an indestructible piece that counts hits. After a fall-down
 * pass, once it has 3 or more hits and at least 8 candidate tiles exist, it turns 3 random tiles
 * into chocolate eggs and resets its count. The view shows a loaded egg per hit and fires the
 * three projectiles. The real replacement happens in each projectile's completion action, or at
 * once without a view. OnHit feeds hitCount, and OnFallDownFinish consumes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChocolateEggMachineLogic : PlayObjectBaseLogic
    {
        ChocolateEggMachineUI uiObject;
        int hitCount;

        public ChocolateEggMachineLogic()
        {
        }
        public override void OnCreate()
        {
            base.OnCreate();
            this.objectLives = 1000000;
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
        }

        private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove || hitCount < 3)
                return false;
            // Copies the list so removing picked tiles leaves the board's list untouched.
            List<Tile> tiles = new List<Tile>(Board.instance.GetTilesAllColors());
            if (tiles.Count < 8)
                return false;
            // The count resets only once a shot actually happens; with fewer than 8 tiles, the
            // hits carry over to later passes.
            hitCount = 0;

            List<Tile> selectedTiles = new List<Tile>();
            List<System.Action> actions = new List<System.Action>();

            // Removing each pick from the copy makes the three tiles distinct.
            while (selectedTiles.Count < 3)
            {
                int tileIndex = RandomManager.GetRandom(0, tiles.Count);
                selectedTiles.Add(tiles[tileIndex]);
                tiles.RemoveAt(tileIndex);
                // Captured per loop pass so each action targets its own tile.
                Tile tileRef = selectedTiles[selectedTiles.Count - 1];

                System.Action action = () =>
                {
                    // Each action removes the tile's main object without its effect, then creates
                    // a chocolate egg there.
                    tileRef.GetMainObject().DestroySelfDisableEffect(true, true);
                    var chocolateEgg = Board.instance.CommonCreateNewPlayObject(tileRef, PlayObjectType.CHOCOLATE_EGG, PlayObjectColor.NON, false, true);
                };

                actions.Add(action);
            }

            if (uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.ShootProjectile(selectedTiles, counter, actions));
            }
            else
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    actions[i]();
                }
            }
            return false;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetNeverBeDestroyed()
        {
            return true;
        }

        public override bool GetIsFallDownVerticalOnly()
        {
            return true;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            hitCount++;
            if (uiObject != null)
                uiObject.Shake(hitCount);
            base.OnHit(hitter, counter, ignoreCreation);
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ChocolateEggMachine).GetComponent<ChocolateEggMachineUI>();
            return uiObject;
        }
    }
}
