/*
 * Runs a machine that counts hits and, once it has taken three or more, turns three random colored
 * tiles into balls after a fall-down finishes. OnHit raises the count and drives the shake
 * animation. The fall-down handler picks the tiles and builds one replace action per tile. Those
 * actions run as the UI's projectiles land, or at once when CreatePlayObjectUI has set no UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BlockBlastTwo
{
    public class BallMachineLogic : PlayObjectBaseLogic
    {
        private BallMachineUI uiObject;

        /// <summary>
        /// Hits since the last conversion; it is reset only when a conversion happens, so it can
        /// keep climbing past three.
        /// </summary>
        private int hitCount;

        public override void OnCreate()
        {
            base.OnCreate();

            objectLives = 1000000;
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
        }

        private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove || hitCount < 3)
            {
                return false;
            }

            List<Tile> tiles = new List<Tile>(Board.instance.GetTilesAllColors(true));
            // With fewer than eight candidate tiles nothing happens and hitCount is kept, so the
            // machine fires on a later fall-down once enough tiles exist.
            if (tiles.Count < 8)
            {
                return false;
            }

            hitCount = 0;

            List<Tile> selectedTiles = new List<Tile>();
            List<Action> actions = new List<Action>();
            while (selectedTiles.Count < 3)
            {
                // Each pick is removed from the candidate list, so the three tiles are distinct.
                int index = RandomManager.GetRandom(0, tiles.Count);
                selectedTiles.Add(tiles[index]);
                tiles.RemoveAt(index);

                // A fresh local per iteration gives every closure its own tile.
                Tile tileRef = selectedTiles[selectedTiles.Count - 1];
                Action action = () =>
                {
                    tileRef.GetMainObject().DestroySelfDisableEffect(true, true);
                    Board.instance.CommonCreateNewPlayObject(tileRef, PlayObjectType.BALL);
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
                    actions[i].Invoke();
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

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            hitCount++;
            if (uiObject != null)
            {
                uiObject.Shake(hitCount);
            }
            base.OnHit(hitter, counter);
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = MonoBehaviour.Instantiate(PrefabsReferance.instance.BallMachine).GetComponent<BallMachineUI>();
            return uiObject;
        }
    }
}
