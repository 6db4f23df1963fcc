/*
 * Defines a spaceship object that, after each board fall, swaps places with a random touchable
 * tile. The first spaceship created registers one static fall-down handler, and every instance
 * joins a shared list, leaving it again in OnDestroy. A hit marks a ship to stay still for the
 * next handler run. Each other ship takes a different random tile that holds a touchable object
 * and is not a jail. It then swaps with that tile's main object, through SpaceshipUI or at once
 * when there is no UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class SpaceshipLogic : PlayObjectBaseLogic
    {
        SpaceshipUI uiObject;
        /// <summary>
        /// Set by the first ship created, so the static handler is registered once; that ship also
        /// clears the shared list.
        /// </summary>
        public static bool staticEventManaged = false;
        public static List<SpaceshipLogic> spaceShips = new List<SpaceshipLogic>();
        bool gotHit = false;

        public SpaceshipLogic() { }
        public override void OnCreate()
        {
            base.OnCreate();
            if (!staticEventManaged)
            {
                staticEventManaged = true;
                spaceShips.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this,OnFallDownFinish);
            }
            objectLives = 2;
            spaceShips.Add(this);
        }
        static bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (!ignoreCreationAndMove)
            {
                List<Tile> allTiles = new List<Tile>(Board.instance.GetTilesAllColors());
                for (int i = allTiles.Count - 1; i >= 0; i--)
                {
                    if (allTiles[i].IsJail() || allTiles[i].GetTouchableObject() == null)
                    {
                        allTiles.RemoveAt(i);
                    }
                }
                // Returns false when no ship exists or no tile qualifies.
                if (allTiles.Count == 0 || spaceShips.Count == 0)
                {
                    return false;
                }
                // Finds the first and last indices of ships that will move: hit ships are skipped,
                // and no more ships than tiles are counted. Example: three ships, ship 0 hit, one
                // free tile. Ship 1 counts and ship 2 hits the cap, so first and last are both 1.
                int firstTile = -1;
                int lastTile = -1;
                int validCount = 0;
                for (int i = 0; i < spaceShips.Count; i++)
                {
                    SpaceshipLogic current = spaceShips[i];
                    if (current.gotHit)
                    {
                        continue;
                    }
                    if (validCount == allTiles.Count)
                    {
                        break;
                    }
                    validCount++;
                    firstTile = firstTile == -1 ? i : firstTile;
                    lastTile = i;
                }

                    AudioSource audioSource = null;
                // In the example, ship 0's hit flag is cleared so it can move next time, ship 1
                // takes the only tile, and ship 2 finds the list empty and stays.
                for (int i = 0; i < spaceShips.Count; i++)
                {
                    SpaceshipLogic current = spaceShips[i];
                    if (current.gotHit)
                    {
                        current.gotHit = false;
                        continue;
                    }
                    if (allTiles.Count== 0)
                    {
                        continue;
                    }
                    // The chosen tile is removed from the list, so no two ships take the same tile
                    // in one pass.
                    Tile rtile = allTiles[RandomManager.GetRandom(0, allTiles.Count)];
                    allTiles.Remove(rtile);

                    // Swap: the tile's main object goes to the ship's tile, and the ship goes to
                    // the chosen tile.
                    Action action = () =>
                    {
                        var mainObject = rtile.GetMainObject();
                        mainObject.SetTile(current.CurrentTile);
                        current.SetTile(rtile);
                    };
                    if (current.uiObject != null)
                    {
                        // The first moving ship starts the sound. The same AudioSource is then
                        // passed to later ships, along with whether each one is the last mover.
                        if (i == firstTile)
                        {
                            audioSource = Audio.instance.playSound("BlockBlast2-alien", 0.2f);
                        }
                        current.uiObject.StartCoroutine(current.uiObject.SwitchTiles(rtile, action, counter, i, lastTile == i,audioSource));
                    }
                    else
                    {
                        action.Invoke();
                    }
                }
                return true;
            }
            return false;
        }
        protected override void OnDestroy(bool disableEvents)
        {
            // Leaving the shared list keeps later passes from moving a destroyed ship.
            spaceShips.Remove(this);
            base.OnDestroy(disableEvents);
        }
        public override bool GetIsFallDown()
        {
            return false;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.Spaceship).GetComponent<SpaceshipUI>();
            return uiObject;
        }
        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            // Keeps this ship in place during the next fall-down pass.
            gotHit = true;
            base.OnHit(hitter, counter, ignoreCreation);
        }
    }
}
