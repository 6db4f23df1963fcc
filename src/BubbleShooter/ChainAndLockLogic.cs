/*
 * Chain-and-lock pieces sit beside main balls instead of being one. The ColorType A piece cannot
 * be hit and has priority 0. Other colours can be hit when a main ball is present and have
 * priority 1. A hit on an A piece from a different type spreads to every tile linked through
 * pieces of this MainType.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class ChainAndLockLogic : BallBaseLogic
    {

        public override bool GetIsMain()
        {
            return false;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return ColorType == BallObjectColor.A ? CanBeHitTypes.NON : CanBeHitTypes.HAS_MAIN;
        }

        public override int GetHitPriority()
        {
            return ColorType == BallObjectColor.A ? 0: 1;
        }

        public override bool CanMoveConveyorBelt()
        {
            return false;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            GameObject g = GameObject.Instantiate(PrefabReferance.instance.CHAIN_AND_LOCK);
            return g.GetComponent<BallBaseUI>();
        }

        public override void OnHit(BallBaseLogic hitter, CounterByReferance counter)
        {
            if (ColorType == BallObjectColor.A)
            {
                // Only an A piece hit from outside starts the spread. A hit passed on by a linked
                // piece carries this MainType and skips this block, which keeps the spread from
                // recursing.
                if (hitter.MainType != MainType)
                {
                    // A fresh search stamp: tiles whose SearchCounter equals it are already
                    // visited, and no grid-wide reset is needed.
                    Tile.GlobalSearchCounter++;
                    List<Tile> listToSearch = new List<Tile> { CurrentTile };
                    bool flag = false;
                    // Full passes repeat until none adds a tile. Tiles appended during a pass are
                    // still visited in that pass, because i runs up to the growing Count.
                    do
                    {
                        flag = false;
                        for (int i = 0; i < listToSearch.Count; i++)
                        {
                            if (listToSearch[i].SearchCounter == Tile.GlobalSearchCounter)
                                continue;

                            listToSearch[i].SearchCounter = Tile.GlobalSearchCounter;

                            for (int j = 0; j < listToSearch[i].Neighbors.Count; j++)
                            {
                                if (listToSearch[i].Neighbors[j].SearchCounter == Tile.GlobalSearchCounter)
                                    continue;

                                for (int k = 0; k < listToSearch[i].Neighbors[j].BallsInTile.Count; k++)
                                {
                                    BallBaseLogic o = listToSearch[i].Neighbors[j].BallsInTile[k];
                                    if (o != null && o.MainType == MainType)
                                    {
                                        if (!listToSearch.Contains(listToSearch[i].Neighbors[j]))
                                        {
                                            listToSearch.Add(listToSearch[i].Neighbors[j]);
                                            flag = true;
                                        }
                                    }
                                }
                            }

                        }
                    }
                    while (flag);

                    // Drops the own tile, which is always first, so only linked tiles receive the
                    // hit.
                    listToSearch.RemoveAt(0);

                    for (int i = 0; i < listToSearch.Count; i++)
                    {
                        listToSearch[i].OnHit(this, counter);
                    }
                }
            }

            base.OnHit(hitter, counter);
        }

        public override bool GetCanBeHit(BallBaseLogic hitter)
        {
            // Same-type hitters are always accepted, whatever base.GetCanBeHit would decide, so
            // spread hits get through.
            if (hitter.MainType == MainType)
                return true;
            return base.GetCanBeHit(hitter);
        }

    }
}
