/*
 * Makes pigs swap places with a neighbouring piece after each fall-down. All pigs sit in one
 * static list. The first pig created while staticEventManaged is false clears that list and
 * registers the static handler. Each round, the handler gives each pig a random unclaimed
 * neighbour holding a falling piece that is neither a toy nor a pig, then swaps the two.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class MovingPigLogic : PlayObjectBaseLogic
    {
        MovingPigUI uiObject;
        public static bool staticEventManaged;
        private static List<MovingPigLogic> movingPigs = new List<MovingPigLogic>();

        public override void OnCreate()
        {
            base.OnCreate();

            if (!staticEventManaged)
            {
                staticEventManaged = true;
                movingPigs.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
            }
            movingPigs.Add(this);
        }

        static bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove) return false;

            int countOfLoop = -1;
            // A new search index marks claimed tiles, so two pigs next to the same piece never
            // both take it in one round.
            Tile.SearchIndex++;
            for (int a = 0; a < movingPigs.Count; a++)
            {
                MovingPigLogic cTile = movingPigs[a];

                List<Tile> free = new List<Tile>();
                for (int i = 0; i < cTile.CurrentTile.Neighbors.Count; i++)
                {
                    Tile ntile = cTile.CurrentTile.Neighbors[i];
                    if (ntile.GetMainObject() != null && ntile.GetMainObject().GetIsFallDown() && ntile.GetMainObject().MainType != PlayObjectType.TOY && ntile.lastSearchIndex != Tile.SearchIndex && ntile.GetMainObject().MainType != PlayObjectType.MOVING_PIG)
                    {
                        free.Add(ntile);
                    }
                }

                if (free.Count == 0) continue;
                // Counts only pigs that move, so the first moving pig gets 0.
                countOfLoop++;
                Tile rtile = free[RandomManager.GetRandom(0, free.Count)];
                rtile.lastSearchIndex = Tile.SearchIndex;


                // The box moves first, while the pig's CurrentTile is still its old tile, and then
                // the pig takes the box's tile. rtile and cTile are fresh on each pass, so each
                // deferred swap keeps its own pair.
                Action act = () =>
                {
                    PlayObjectBaseLogic box = rtile.GetMainObject();
                    box.SetTile(cTile.CurrentTile);

                    cTile.SetTile(rtile);
                };

                if (cTile.uiObject != null)
                    cTile.uiObject.StartCoroutine(cTile.uiObject.SwitchTiles(rtile, act, counter, countOfLoop));
                else
                    act();
            }

            // Returns true even when no pig found a free neighbour.
            return true;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            movingPigs.Remove(this);
            base.OnDestroy(disableEvents);
        }
        public override bool GetCanBeTouched()
        {
            return false;
        }
        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.BOOST;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject prefab = PrefabsReferance.instance.MovingPig;
            uiObject = GameObject.Instantiate(prefab).GetComponent<MovingPigUI>();

            return uiObject;
        }
        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            if (GetCanBeHitType() == CanBeHitTypes.NON) return;
            if (GetCanBeHitType() == CanBeHitTypes.SAME_COLOR && hitter.hitData.playObject.SubType != SubType) return;
            // The hit type is always BOOST, so only this check applies. A hit whose parent came
            // from a piece that is neither a boost nor hit as a boost is dropped, while a hit with
            // no parent passes.
            if (GetCanBeHitType() == CanBeHitTypes.BOOST && hitter.parent != null && hitter.parent.hitData != null && !hitter.parent.hitData.playObject.GetIsBoost() && !hitter.parent.hitData.playObject.GetIsHitAsBoost()) return;

            base.OnHit(hitter, counter);
        }

    }
}
