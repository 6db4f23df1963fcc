/*
 * Rules for the bomb. It can be hit by anything, hits its neighbours, counts as a boost, hits all,
 * and explodes when hit. Its reach is every tile within two neighbour steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class BombLogic : BallBaseLogic
    {

        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.ALL;
        }

        public override bool GetCanHitNeighbor()
        {
            return true;
        }

        public override bool GetIsBoost()
        {
            return true;
        }

        public override bool GetIsHitAll()
        {
            return true;
        }

        public override bool GetExplodeOnHit()
        {
            return true;
        }

        public override List<Tile> GetHitableTiles()
        {
            List<Tile> f = new List<Tile>();

            // Gathers each neighbour and then that neighbour's neighbours, skipping duplicates.
            // Example: neighbour A, whose neighbours are this tile and C, adds A, then this tile,
            // then C.
            for (int a = 0; a < CurrentTile.Neighbors.Count; a++)
            {
                Tile n = CurrentTile.Neighbors[a];
                if (!f.Contains(n))
                    f.Add(n);

                for (int b = 0; b < n.Neighbors.Count; b++)
                {
                    Tile n1 = n.Neighbors[b];
                    if (!f.Contains(n1))
                        f.Add(n1);
                }
            }

            // The own tile comes back as a neighbour of every neighbour, so it is removed here. A
            // tile with no neighbours gives an empty list.
            if (f.Contains(CurrentTile))
                f.Remove(CurrentTile);

            return f;

        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            GameObject g = GameObject.Instantiate(PrefabReferance.instance.BOMB);
            return g.GetComponent<BallBaseUI>();
        }

    }
}
