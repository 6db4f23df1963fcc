/*
 * Bats are non-main pieces kept in a static list. After each move, each listed bat on a visible
 * tile is sent to a random visible tile holding exactly one normal bubble, and no two bats get the
 * same tile. Bats leave the list when hit or when they fall.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


namespace BubbleShooter
{
    public class BatLogic : BallBaseLogic
    {
        BatUI uiObject;
        /// <summary>
        /// Static, so the list is cleared and the move handler subscribed only while this is false;
        /// later bats just append themselves.
        /// </summary>
        public static bool staticEventManaged;


        public static List<BatLogic> bats = new List<BatLogic>();
        public override void OnCreate()
        {
            base.OnCreate();
            if (!staticEventManaged)
            {
                staticEventManaged = true;
                bats.Clear();
                GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
            }
            bats.Add(this);

        }

        private static void OnMoveFinishEvent(CounterByReferance counter)
        {
            List<Tile> tiles = new List<Tile>(GameGrid.instance.GetVisableTiles());
            List<BatLogic> bats = new List<BatLogic>(BatLogic.bats);

            // Keeps only bats whose tile is currently visible.
            for (int a = bats.Count - 1; a >= 0; a--)
            {
                if (!tiles.Contains(bats[a].CurrentTile))
                {
                    bats.RemoveAt(a);
                }
            }
            // Target tiles must hold exactly one ball, and that ball must be a main normal bubble.
            for (int a = tiles.Count - 1; a >= 0; a--)
            {
                if (tiles[a].BallsInTile.Count != 1 || tiles[a].GetMainBall() == null || tiles[a].GetMainBall().MainType != BallObjectType.NORMAL_BUBBLE)
                {
                    tiles.RemoveAt(a);
                }
            }
            if (tiles.Count == 0 || bats.Count == 0)
            {
                return;
            }
            // The loop runs min(bats, tiles) times, so first ends at 0 and last at that minimum
            // minus 1: 3 bats and 2 tiles give first 0 and last 1.
            int first = -1;
            int last = -1;
            for (int a = 0; a < bats.Count && a < tiles.Count; a++)
            {
                BatLogic bat = bats[a];
                first = first == -1 ? a : first;
                last = a;
            }
            AudioSource batSource = null;
            for (int a = 0; a < bats.Count; a++)
            {
                BatLogic b = bats[a];
                if (tiles.Count == 0)
                {
                    continue;
                }
                // Each chosen tile is removed so it is used once; bats beyond the tile count are
                // skipped.
                Tile tile = tiles[RandomManager.GetRandom(0, tiles.Count)];
                tiles.Remove(tile);

                // The tile change is deferred to the UI's SwitchTiles when a UI exists; without
                // one it is applied immediately.
                Action callback = () => b.SetTile(tile);
                if (b.uiObject != null)
                {
                    if (a == first)
                    {
                        batSource = Audio.instance.playSound("Bat", 0.2f);
                    }
                    b.uiObject.StartCoroutine(b.uiObject.SwitchTiles(tile, callback, counter, a, last == a, batSource));
                }
                else
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// Leaves the list before the hit, so the bat is no longer moved even if the hit is
        /// refused.
        /// </summary>
        public override void OnHit(BallBaseLogic hitter, CounterByReferance counter)
        {
            if (bats.Contains(this))
            {
                bats.Remove(this);
            }
            base.OnHit(hitter, counter);
        }

        public override void OnFall(CounterByReferance counter, int lowestY)
        {
            if (bats.Contains(this))
            {
                bats.Remove(this);
            }
            base.OnFall(counter, lowestY);
        }

        public override bool GetExplodeOnHit()
        {
            return true;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetIsMain()
        {
            return false;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            return uiObject = MonoBehaviour.Instantiate(PrefabReferance.instance.BAT).GetComponent<BatUI>();
        }
    }
}
