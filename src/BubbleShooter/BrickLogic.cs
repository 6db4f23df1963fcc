/*
 * Bricks are linked blocks with three lives that take hits together. When a non-brick hits one,
 * OnHit flood-fills across neighbouring tiles that hold bricks and passes the hit to each linked
 * tile, with this brick as the hitter. Linked bricks accept it because GetCanBeHit always allows a
 * hitter of the same type. A per-phase stamp limits each brick to one hit per logic phase.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class BrickLogic : BallBaseLogic
    {
        private BrickUI uiObject;
        
        public int logicHitPhase = 0;

        public override bool GetExplodeOnHit()
        {
            return true;
        }

        public override bool CanMoveConveyorBelt()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override void OnCreate()
        {
            // BrickUI.UpdateState decides which cracks to show from this count.
            objectLives = 3;
            base.OnCreate();
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            GameObject g = GameObject.Instantiate(PrefabReferance.instance.BRICKS);
            return uiObject = g.GetComponent<BrickUI>();
        }

        public override void OnHit(BallBaseLogic hitter,CounterByReferance counter)
        {

            // Returns early if this brick already handled a hit in the current LogicHitPhase. This
            // also stops hits passed among linked bricks from repeating.
            if(logicHitPhase== GameHandler.instance.LogicHitPhase)
                return;
            logicHitPhase = GameHandler.instance.LogicHitPhase;

            if (hitter.MainType != MainType)
            {
                // Incrementing the global counter invalidates every earlier SearchCounter mark
                // without clearing any tiles.
                Tile.GlobalSearchCounter++;
                List<Tile> listToSearch = new List<Tile> {CurrentTile};
                bool flag = false;
                // Passes repeat until one adds nothing. Tiles appended during a pass are scanned
                // in that same pass. Example: bricks on T0 (this one), T1 and T2, where T2 borders
                // only T1. Pass one marks T0, adds T1, marks T1, adds T2, and marks T2. Pass two
                // adds nothing.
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

                // Index 0 is always the own tile, so only the linked tiles are hit (T1 and T2 in
                // the example).
                listToSearch.RemoveAt(0);

                for (int i = 0; i < listToSearch.Count; i++)
                {
                    listToSearch[i].OnHit(this, counter);
                }
            }

            // StartCoroutine runs UpdateState up to its first yield immediately, so the cracks
            // reflect objectLives before base.OnHit runs.
            uiObject.StartCoroutine(uiObject.UpdateState(counter));
            base.OnHit(hitter,counter);
        }

        public override bool GetCanBeHit(BallBaseLogic hitter)
        {
            if (hitter.MainType == MainType)
                return true;
            return base.GetCanBeHit(hitter);
        }

    }
}
